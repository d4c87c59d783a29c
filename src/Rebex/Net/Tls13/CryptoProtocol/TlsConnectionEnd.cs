namespace Rebex.Net.Tls13.CryptoProtocol
{
	internal enum TlsConnectionEnd
	{
		Invalid = 0,
		Receive = 1,
		Send = 2,
		Other = 3
	}
}
