using System;
using System.Security.Cryptography;
using Rebex.Net;
using Rebex.Net.Tls13;
using Rebex.Security.Certificates;

namespace pririvia
{
	/// <summary>
	/// The certificates of a TLS 1.3 connection through its socket's parameters: builds the peer's
	/// chain, has the parameters' verifier validate it, and signs and verifies CertificateVerify
	/// (RFC 8446, 4.4.3) through <see cref="HandshakeHelper"/>.
	/// </summary>
	internal class teaol : eggcg
	{
		private readonly TlsSocket socket;

		private readonly TlsParameters parameters;

		private readonly HandshakeHelper helper = new HandshakeHelper();

		public teaol(TlsSocket socket, TlsParameters parameters)
		{
			if (parameters == null)
			{
				throw new ArgumentNullException("parameters");
			}
			this.socket = socket;
			this.parameters = parameters;
		}

		public bool trskg(TlsSignatureSchemeID algorithm)
		{
			return this.helper.IsSignatureAlgorithmSupported(algorithm);
		}

		public Optional<CertificateChain> jhelu(ArraySlice<CertificateEntry> entries)
		{
			return this.helper.TryCreateCertificateChain(entries);
		}

		public bool pnrjp(CertificateChain chain, TlsSignatureSchemeID algorithm)
		{
			return this.helper.IsSignatureAlgorithmInCertificateChain(chain, algorithm);
		}

		public TlsCertificateAcceptance skbpj(CertificateChain chain, ServerName serverName)
		{
			return this.parameters.CertificateVerifier.Verify(this.socket, serverName.klpdt ? serverName.gqhzd : null, chain);
		}

		public bool dvnrv(Certificate certificate, ArraySlice<byte> signature, TlsSignatureSchemeID algorithm, ArraySlice<byte> transcriptHash, ConnectionEnd signer)
		{
			try
			{
				// the helper takes the verifying end's role and checks the signer's context string
				return this.helper.TryVerifyHashSignedDigitally(certificate, signature, algorithm, transcriptHash, signer == ConnectionEnd.txvgr ? ConnectionEnd.botwi : ConnectionEnd.txvgr);
			}
			catch (CryptographicException)
			{
				return false;
			}
		}

		public ArraySlice<byte> Sign(Certificate certificate, TlsSignatureSchemeID algorithm, ArraySlice<byte> transcriptHash, ConnectionEnd signer)
		{
			return this.helper.CreateHashSignDigitally(certificate, new[] { algorithm }, transcriptHash, signer).ptjze;
		}

		public hvhzr CreateCertificateMessage(CertificateChain chain, ArraySlice<byte> requestContext, ConnectionEnd sender)
		{
			return this.helper.CreateCertificateMessage(chain, this.parameters.qulqu, sender, requestContext);
		}

		public ArraySlice<DistinguishedName> lfecl(ServerName serverName)
		{
			DistinguishedName[] names = this.parameters.qjmgo();
			return names ?? new DistinguishedName[0];
		}

		public void Dispose()
		{
		}
	}
}
