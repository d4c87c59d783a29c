using Rebex.Net;
using Rebex.Security.Certificates;

namespace pririvia
{
	/// <summary>
	/// Certificates for the TLS 1.3 handshake: builds and checks the peer's chain, verifies its
	/// CertificateVerify signature, and picks and signs with this end's own certificate.
	/// </summary>
	internal interface uzttb
	{
		/// <summary>
		/// Whether TLS 1.3 allows the signature scheme in CertificateVerify.
		/// </summary>
		bool trskg(TlsSignatureSchemeID algorithm);

		/// <summary>
		/// Builds a chain of the certificate entries; none when an entry is not a certificate.
		/// </summary>
		Optional<CertificateChain> jhelu(ArraySlice<CertificateEntry> entries);

		/// <summary>
		/// Whether the signature scheme fits the public key of the chain's leaf certificate.
		/// </summary>
		bool pnrjp(CertificateChain chain, TlsSignatureSchemeID algorithm);

		/// <summary>
		/// Validates the chain for the server name.
		/// </summary>
		TlsCertificateAcceptance skbpj(CertificateChain chain, ServerName serverName);

		/// <summary>
		/// Verifies a CertificateVerify signature made by signer over the transcript hash.
		/// </summary>
		bool dvnrv(Certificate certificate, ArraySlice<byte> signature, TlsSignatureSchemeID algorithm, ArraySlice<byte> transcriptHash, ConnectionEnd signer);

		/// <summary>
		/// Signs the transcript hash for this end's CertificateVerify with the certificate's key.
		/// </summary>
		ArraySlice<byte> Sign(Certificate certificate, TlsSignatureSchemeID algorithm, ArraySlice<byte> transcriptHash, ConnectionEnd signer);

		/// <summary>
		/// The Certificate message of this end's chain, cut as the parameters' CertificateChainMode says.
		/// </summary>
		hvhzr CreateCertificateMessage(CertificateChain chain, ArraySlice<byte> requestContext, ConnectionEnd sender);
	}
}
