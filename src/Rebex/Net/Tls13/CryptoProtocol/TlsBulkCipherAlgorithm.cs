namespace Rebex.Net.Tls13.CryptoProtocol
{
	internal enum TlsBulkCipherAlgorithm
	{
		None = 0,
		RC4 = 1,
		RC2 = 2,
		DES = 3,
		TripleDES = 4,
		AES = 5,
		Chacha20Poly1305 = 6
	}
}
