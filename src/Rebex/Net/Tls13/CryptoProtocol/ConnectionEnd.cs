namespace Rebex.Net.Tls13.CryptoProtocol
{
	internal enum ConnectionEnd
	{
		Local = 0,
		Remote = 1
	}
}
