namespace pririvia
{
	internal enum TlsAlertDescription : byte
	{
		fwcsd = 10,
		BadRecordMac = 20,
		DecryptionFailed = 21,
		HandshakeFailure = 40,
		hnzfa = 40,
		BadCertificate = 42,
		UnsupportedCertificate = 43,
		CertificateRevoked = 44,
		CertificateExpired = 45,
		CertificateUnknown = 46,
		IllegalParameter = 47,
		UnknownCA = 48,
		DecodeError = 50,
		DecryptError = 51,
		qlsaz = 50,
		lsghb = 50,
		ProtocolVersion = 70,
		InsufficientSecurity = 71,
		sccah = 113,
		ERR_ROCP_PARSING = 113
	}
}
