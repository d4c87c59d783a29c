namespace Rebex.Net.Tls13.CryptoProtocol
{
	internal enum TlsPeerIdentityStatus
	{
		Unknown = 0
	}
}
