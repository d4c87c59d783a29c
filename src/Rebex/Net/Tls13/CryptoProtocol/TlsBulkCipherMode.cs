namespace Rebex.Net.Tls13.CryptoProtocol
{
	internal enum TlsBulkCipherMode
	{
		None = 0,
		CBC = 1,
		GCM = 2
	}
}
