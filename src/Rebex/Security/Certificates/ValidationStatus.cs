using System;

namespace Rebex.Security.Certificates
{
	/// <summary>
	/// Problems found by a certificate validation; a server name that matches no name of the
	/// certificate is CnNotMatch.
	/// </summary>
	[Flags]
	public enum ValidationStatus : long
	{
		Ok = 0L,
		CnNotMatch = 137438953472L
	}
}
