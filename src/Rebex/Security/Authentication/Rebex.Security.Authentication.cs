/*
 * Options for channel binding and Windows SSPI authentication, covering credential direction, data
 * representation and the context features a caller requests.
 */
using System;

namespace Rebex.Security.Authentication
{
	public enum ChannelBindingType
	{
		Invalid = 0,
		TlsUnique = 1,
		TlsServerEndPoint = 2
	}

	[Flags]
	public enum SspiCredentialUsage
	{
		Inbound = 1,
		Outbound = 2
	}

	public enum SspiDataRepresentation
	{
		Native = 16,
		Network = 0
	}

	[Flags]
	public enum SspiRequirements
	{
		Delegation = 1,
		MutualAuthentication = 2,
		Confidentiality = 16,
		Connection = 2048,
		Integrity = 65536
	}
}
