namespace Rebex.Net
{
	/// <summary>
	/// The result of a certificate verification.
	/// </summary>
	public enum TlsCertificateAcceptance
	{
		/// <summary>
		/// The certificate is accepted.
		/// </summary>
		Accept = 0,

		/// <summary>
		/// The certificate's common name does not match the expected one.
		/// </summary>
		CommonNameMismatch = 1,

		/// <summary>
		/// The revocation status of the certificate could not be checked.
		/// </summary>
		RevocationCheckFailed = 2,

		/// <summary>
		/// The certificate uses an unsupported signature algorithm.
		/// </summary>
		UnsupportedSignatureAlgorithm = 3,

		/// <summary>
		/// The certificate is bad.
		/// </summary>
		Bad = 4,

		/// <summary>
		/// The certificate is of an unsupported type.
		/// </summary>
		Unsupported = 5,

		/// <summary>
		/// The certificate has been revoked.
		/// </summary>
		Revoked = 6,

		/// <summary>
		/// The certificate has expired or is not valid yet.
		/// </summary>
		Expired = 7,

		/// <summary>
		/// The certificate was issued by an unknown authority.
		/// </summary>
		UnknownAuthority = 8,

		/// <summary>
		/// The server name to check the certificate against is unknown.
		/// </summary>
		UnknownServerName = 9,

		/// <summary>
		/// The certificate status response is bad.
		/// </summary>
		BadCertificateStatusResponse = 10
	}
}
