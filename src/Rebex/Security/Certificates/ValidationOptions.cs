using System;

namespace Rebex.Security.Certificates
{
	/// <summary>
	/// Problems that a certificate validation ignores.
	/// </summary>
	[Flags]
	public enum ValidationOptions : long
	{
		None = 0L,
		IgnoreCnNotMatch = 137438953472L
	}
}
