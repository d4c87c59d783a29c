using System.Collections.Generic;
using Rebex.Security.Certificates;

namespace Rebex.Net.Tls13
{
	/// <summary>
	/// Signs and verifies the TLS 1.3 CertificateVerify content (RFC 8446, 4.4.3).
	/// </summary>
	internal interface IHandshakeHelper
	{
		/// <summary>
		/// Signs the transcript hash with the certificate's private key, with the context string of the sender's role,
		/// using the first of the certificate's schemes that the peer offers.
		/// </summary>
		pririvia.qiibd CreateHashSignDigitally(Certificate key, IEnumerable<pririvia.TlsSignatureSchemeID> peerAlgorithms, pririvia.ArraySlice<byte> transcriptHash, pririvia.ConnectionEnd senderRole);

		/// <summary>
		/// Verifies the peer's signature of the transcript hash; the role is this end's, the context string the peer's.
		/// </summary>
		bool TryVerifyHashSignedDigitally(Certificate key, pririvia.ArraySlice<byte> signedData, pririvia.TlsSignatureSchemeID signatureAlgorithm, pririvia.ArraySlice<byte> transcriptHash, pririvia.ConnectionEnd senderRole);
	}
}
