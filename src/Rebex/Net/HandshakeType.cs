namespace Rebex.Net
{
	internal enum HandshakeType : byte
	{
		HelloRequest = 0,
		ClientHello = 1,
		ServerHello = 2,
		NewSessionTicket = 4,
		SessionTicket = 4,
		EndOfEarlyData = 5,
		EncryptedExtensions = 8,
		Certificate = 11,
		ServerKeyExchange = 12,
		CertificateRequest = 13,
		ServerHelloDone = 14,
		CertificateVerify = 15,
		ClientKeyExchange = 16,
		Finished = 20,
		CertificateStatus = 22,
		KeyUpdate = 24,
		PseudoClientStartHandshake = 200,
		PseudoClientDisconnect = 201,
		PseudoEmpty = 202,
		PseudoClientRenegotiate = 203,
		PseudoServerStartHandshake = 204,
		PseudoServerDisconnect = 205,
		PseudoCloseNotify = 206,
		PseudoError = 207,
		MessageHash = 254
	}
}
