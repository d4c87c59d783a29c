using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Rebex.Net;
using Rebex.Security.Certificates;

namespace pririvia
{
	/// <summary>
	/// The certificates of a TLS 1.3 connection through its socket's parameters: builds the peer's
	/// chain, has the parameters' verifier validate it, and verifies CertificateVerify signatures
	/// (RFC 8446, 4.4.3) with RSA-PSS and ECDSA.
	/// </summary>
	internal class teaol : eggcg
	{
		private const int SignaturePaddingLength = 64;

		private const string ServerContext = "TLS 1.3, server CertificateVerify";

		private const string ClientContext = "TLS 1.3, client CertificateVerify";

		private readonly TlsSocket socket;

		private readonly TlsParameters parameters;

		public teaol(TlsSocket socket, TlsParameters parameters)
		{
			if (parameters == null)
			{
				throw new ArgumentNullException("parameters");
			}
			this.socket = socket;
			this.parameters = parameters;
		}

		public bool trskg(bqhyc algorithm)
		{
			switch (algorithm)
			{
				case bqhyc.RSA_PSS_RSAE_SHA256:
				case bqhyc.RSA_PSS_RSAE_SHA384:
				case bqhyc.RSA_PSS_RSAE_SHA512:
				case bqhyc.RSA_PSS_PSS_SHA256:
				case bqhyc.RSA_PSS_PSS_SHA384:
				case bqhyc.RSA_PSS_PSS_SHA512:
				case bqhyc.ECDSA_SECP256R1_SHA256:
				case bqhyc.ECDSA_SECP384R1_SHA384:
				case bqhyc.ECDSA_SECP521R1_SHA512:
					return true;
				default:
					return false;
			}
		}

		public snefs<CertificateChain> jhelu(tzply<CertificateEntry> entries)
		{
			CertificateChain chain = new CertificateChain();
			try
			{
				foreach (CertificateEntry entry in entries)
				{
					if (entry.CertificateType != vqcoy.X509)
					{
						return snefs<CertificateChain>.mxgcc;
					}
					chain.Add(new Certificate(entry.Certificate.dtjxj()));
				}
			}
			catch (CryptographicException)
			{
				return snefs<CertificateChain>.mxgcc;
			}
			return chain;
		}

		public bool pnrjp(CertificateChain chain, bqhyc algorithm)
		{
			KeyAlgorithm key = chain.LeafCertificate.KeyAlgorithm;
			switch (algorithm)
			{
				case bqhyc.RSA_PSS_RSAE_SHA256:
				case bqhyc.RSA_PSS_RSAE_SHA384:
				case bqhyc.RSA_PSS_RSAE_SHA512:
				case bqhyc.RSA_PSS_PSS_SHA256:
				case bqhyc.RSA_PSS_PSS_SHA384:
				case bqhyc.RSA_PSS_PSS_SHA512:
					return key == KeyAlgorithm.RSA;
				case bqhyc.ECDSA_SECP256R1_SHA256:
				case bqhyc.ECDSA_SECP384R1_SHA384:
				case bqhyc.ECDSA_SECP521R1_SHA512:
					return key == KeyAlgorithm.ECDsa;
				default:
					return false;
			}
		}

		public TlsCertificateAcceptance skbpj(CertificateChain chain, rooav serverName)
		{
			return this.parameters.CertificateVerifier.Verify(this.socket, serverName.klpdt ? serverName.gqhzd : null, chain);
		}

		public bool dvnrv(Certificate certificate, tzply<byte> signature, bqhyc algorithm, tzply<byte> transcriptHash, kzcfd signer)
		{
			byte[] content = SignedContent(transcriptHash, signer);
			X509Certificate2 x509 = certificate.llbkt();
			try
			{
				switch (algorithm)
				{
					case bqhyc.RSA_PSS_RSAE_SHA256:
					case bqhyc.RSA_PSS_PSS_SHA256:
						return VerifyRsa(x509, content, signature, HashAlgorithmName.SHA256);
					case bqhyc.RSA_PSS_RSAE_SHA384:
					case bqhyc.RSA_PSS_PSS_SHA384:
						return VerifyRsa(x509, content, signature, HashAlgorithmName.SHA384);
					case bqhyc.RSA_PSS_RSAE_SHA512:
					case bqhyc.RSA_PSS_PSS_SHA512:
						return VerifyRsa(x509, content, signature, HashAlgorithmName.SHA512);
					case bqhyc.ECDSA_SECP256R1_SHA256:
						return VerifyEcdsa(x509, content, signature, HashAlgorithmName.SHA256);
					case bqhyc.ECDSA_SECP384R1_SHA384:
						return VerifyEcdsa(x509, content, signature, HashAlgorithmName.SHA384);
					case bqhyc.ECDSA_SECP521R1_SHA512:
						return VerifyEcdsa(x509, content, signature, HashAlgorithmName.SHA512);
					default:
						return false;
				}
			}
			catch (CryptographicException)
			{
				return false;
			}
		}

		public tzply<byte> Sign(Certificate certificate, bqhyc algorithm, tzply<byte> transcriptHash, kzcfd signer)
		{
			byte[] content = SignedContent(transcriptHash, signer);
			X509Certificate2 x509 = certificate.llbkt();
			switch (algorithm)
			{
				case bqhyc.RSA_PSS_RSAE_SHA256:
				case bqhyc.RSA_PSS_RSAE_SHA384:
				case bqhyc.RSA_PSS_RSAE_SHA512:
					using (RSA rsa = x509.GetRSAPrivateKey())
					{
						return rsa.SignData(content, HashOf(algorithm), RSASignaturePadding.Pss);
					}
				case bqhyc.ECDSA_SECP256R1_SHA256:
				case bqhyc.ECDSA_SECP384R1_SHA384:
				case bqhyc.ECDSA_SECP521R1_SHA512:
					using (ECDsa ecdsa = x509.GetECDsaPrivateKey())
					{
						return ecdsa.SignData(content, HashOf(algorithm), DSASignatureFormat.Rfc3279DerSequence);
					}
				default:
					throw new NotSupportedException("Signature scheme " + algorithm + " is not supported.");
			}
		}

		public tzply<DistinguishedName> lfecl(rooav serverName)
		{
			DistinguishedName[] names = this.parameters.qjmgo();
			return names ?? new DistinguishedName[0];
		}

		public void Dispose()
		{
		}

		// 64 spaces, the context string of the signer, a zero byte and the transcript hash (RFC 8446, 4.4.3).
		private static byte[] SignedContent(tzply<byte> transcriptHash, kzcfd signer)
		{
			byte[] context = Encoding.ASCII.GetBytes(signer == kzcfd.txvgr ? ServerContext : ClientContext);
			byte[] content = new byte[SignaturePaddingLength + context.Length + 1 + transcriptHash.igxxi];
			for (int i = 0; i < SignaturePaddingLength; i++)
			{
				content[i] = 0x20;
			}
			context.CopyTo(content, SignaturePaddingLength);
			transcriptHash.dtjxj().CopyTo(content, SignaturePaddingLength + context.Length + 1);
			return content;
		}

		private static HashAlgorithmName HashOf(bqhyc algorithm)
		{
			switch (algorithm)
			{
				case bqhyc.RSA_PSS_RSAE_SHA384:
				case bqhyc.ECDSA_SECP384R1_SHA384:
					return HashAlgorithmName.SHA384;
				case bqhyc.RSA_PSS_RSAE_SHA512:
				case bqhyc.ECDSA_SECP521R1_SHA512:
					return HashAlgorithmName.SHA512;
				default:
					return HashAlgorithmName.SHA256;
			}
		}

		private static bool VerifyRsa(X509Certificate2 certificate, byte[] content, tzply<byte> signature, HashAlgorithmName hash)
		{
			using (RSA rsa = certificate.GetRSAPublicKey())
			{
				return rsa != null && rsa.VerifyData(content, signature.dtjxj(), hash, RSASignaturePadding.Pss);
			}
		}

		private static bool VerifyEcdsa(X509Certificate2 certificate, byte[] content, tzply<byte> signature, HashAlgorithmName hash)
		{
			using (ECDsa ecdsa = certificate.GetECDsaPublicKey())
			{
				return ecdsa != null && ecdsa.VerifyData(content, signature.dtjxj(), hash, DSASignatureFormat.Rfc3279DerSequence);
			}
		}
	}
}
