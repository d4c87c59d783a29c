namespace Rebex.Net.Protocols.Ssh
{
	/// <summary>
	/// The reply to a SOCKS request (RFC 1928, section 6).
	/// </summary>
	internal enum SocksResult
	{
		Succeeded = 0,
		GeneralFailure = 1,
		NotAllowed = 2,
		NetworkUnreachable = 3,
		HostUnreachable = 4,
		ConnectionRefused = 5,
		TtlExpired = 6,
		CommandNotSupported = 7,
		AddressTypeNotSupported = 8
	}
}
