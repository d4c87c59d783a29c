namespace Rebex.Net.Tls13.CryptoProtocol
{
	internal enum CertificateCompressionAlgorithm : ushort
	{
		Null = 0,
		Deflate = 1
	}
}
