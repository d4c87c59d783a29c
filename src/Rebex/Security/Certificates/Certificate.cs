/*
 * An X.509 certificate over X509Certificate2, optionally with a private key given as a
 * PrivateKeyInfo. The algorithm identifiers are read from the certificate's own DER encoding, so
 * their parameters come out exactly as encoded. Names are formatted by DistinguishedNameFormatter.
 */
using System;
using System.Formats.Asn1;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using pririvia;
using Rebex.Security.Cryptography.Pkcs;

namespace Rebex.Security.Certificates
{
	/// <summary>
	/// Represents an X.509 certificate.
	/// </summary>
	public class Certificate
	{
		private const string CommonNameOid = "2.5.4.3";

		private readonly X509Certificate2 certificate;

		private readonly PrivateKeyInfo privateKey;

		private readonly byte[] keyAlgorithm;

		private readonly byte[] signatureAlgorithm;

		/// <summary>
		/// Creates a certificate from its DER encoding.
		/// </summary>
		/// <param name="data">DER encoding of the certificate.</param>
		/// <exception cref="CertificateException">The data is not a certificate.</exception>
		public Certificate(byte[] data)
			: this(data, null)
		{
		}

		private Certificate(byte[] data, PrivateKeyInfo privateKey)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			try
			{
				X509Certificate2 cert = CertificateLoader.LoadCertificate(data);
				AsnReader outer = new AsnReader(cert.RawData, AsnEncodingRules.BER).ReadSequence();
				AsnReader tbs = outer.ReadSequence();
				if (tbs.PeekTag().HasSameClassAndValue(new Asn1Tag(TagClass.ContextSpecific, 0)))
				{
					tbs.ReadEncodedValue(); // version
				}
				tbs.ReadEncodedValue(); // serialNumber
				tbs.ReadEncodedValue(); // signature
				tbs.ReadEncodedValue(); // issuer
				tbs.ReadEncodedValue(); // validity
				tbs.ReadEncodedValue(); // subject
				this.keyAlgorithm = tbs.ReadSequence().ReadEncodedValue().ToArray();
				this.signatureAlgorithm = outer.ReadEncodedValue().ToArray();
				this.certificate = AttachKey(cert, privateKey);
				this.privateKey = privateKey;
			}
			catch (CryptographicException ex)
			{
				throw new CertificateException("Unable to load certificate.", ex);
			}
			catch (AsnContentException ex)
			{
				throw new CertificateException("Unable to load certificate.", ex);
			}
		}

		/// <summary>
		/// Creates a certificate with a private key. RSA, DSA and ECDSA keys are also bound to
		/// the X509Certificate2 that llbkt returns; the other keys are kept beside it.
		/// </summary>
		internal static Certificate tyrcu(byte[] rawData, PrivateKeyInfo privateKey, bool p2)
		{
			return new Certificate(rawData, privateKey);
		}

		private static X509Certificate2 AttachKey(X509Certificate2 cert, PrivateKeyInfo privateKey)
		{
			if (privateKey == null)
			{
				return cert;
			}
			byte[] pkcs8 = privateKey.Encode();
			switch (privateKey.KeyAlgorithm.Oid.Value)
			{
			case "1.2.840.113549.1.1.1":
				using (RSA rsa = RSA.Create())
				{
					rsa.ImportPkcs8PrivateKey(pkcs8, out _);
					return cert.CopyWithPrivateKey(rsa);
				}
			case "1.2.840.10040.4.1":
				using (DSA dsa = DSA.Create())
				{
					dsa.ImportPkcs8PrivateKey(pkcs8, out _);
					return cert.CopyWithPrivateKey(dsa);
				}
			case "1.2.840.10045.2.1":
				using (ECDsa ecdsa = ECDsa.Create())
				{
					ecdsa.ImportPkcs8PrivateKey(pkcs8, out _);
					return cert.CopyWithPrivateKey(ecdsa);
				}
			default:
				return cert;
			}
		}

		/// <summary>
		/// Gets the algorithm of the certificate's public key.
		/// </summary>
		public KeyAlgorithm KeyAlgorithm
		{
			get { return ToKeyAlgorithm(GetKeyAlgorithmIdentifier().Oid.Value); }
		}

		/// <summary>
		/// Determines whether the certificate is issued by its own subject.
		/// </summary>
		public bool IsSelfSigned
		{
			get { return qvmfl.nhctx(certificate.SubjectName.RawData, certificate.IssuerName.RawData); }
		}

		/// <summary>
		/// Determines whether a private key is available for the certificate.
		/// </summary>
		public bool HasPrivateKey()
		{
			return privateKey != null || certificate.HasPrivateKey;
		}

		/// <summary>
		/// Returns the DER encoding of the certificate.
		/// </summary>
		public byte[] GetRawCertData()
		{
			return certificate.GetRawCertData();
		}

		/// <summary>
		/// Returns the subject's distinguished name as text.
		/// </summary>
		public string GetSubjectName()
		{
			return DistinguishedNameFormatter.Format(certificate.SubjectName.RawData);
		}

		/// <summary>
		/// Returns the subject's most specific common name, or null when it has none.
		/// </summary>
		public string GetCommonName()
		{
			fbgps rdns = new fbgps();
			AsnSerializer.iyfpu(rdns, certificate.SubjectName.RawData);
			for (int i = rdns.Count - 1; i >= 0; i--)
			{
				opdiq rdn = rdns[i];
				for (int j = 0; j < rdn.Count; j++)
				{
					if (rdn[j].flfvl == CommonNameOid)
					{
						return ienjd.iflmp(rdn[j].nugzx).zeyyi;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the DNS names of the subject alternative name extension.
		/// </summary>
		public string[] GetCommonNames()
		{
			System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
			foreach (X509Extension extension in certificate.Extensions)
			{
				X509SubjectAlternativeNameExtension alternativeNames = extension as X509SubjectAlternativeNameExtension;
				if (alternativeNames != null)
				{
					names.AddRange(alternativeNames.EnumerateDnsNames());
				}
			}
			return names.ToArray();
		}

		/// <summary>
		/// Returns the algorithm identifier of the certificate's public key.
		/// </summary>
		public AlgorithmIdentifier GetKeyAlgorithmIdentifier()
		{
			AlgorithmIdentifier identifier = new AlgorithmIdentifier();
			AsnSerializer.iyfpu(identifier, keyAlgorithm);
			return identifier;
		}

		/// <summary>
		/// Returns the algorithm identifier of the issuer's signature.
		/// </summary>
		public AlgorithmIdentifier GetSignatureAlgorithmIdentifier()
		{
			AlgorithmIdentifier identifier = new AlgorithmIdentifier();
			AsnSerializer.iyfpu(identifier, signatureAlgorithm);
			return identifier;
		}

		/// <summary>
		/// Returns the "tls-server-end-point" channel binding of this certificate (RFC 5929 4.1): its
		/// hash with the hash of its signature, SHA-256 for MD5 and SHA-1.
		/// </summary>
		internal Rebex.Security.Authentication.ChannelBinding znuxc(pririvia.zgxdx specification)
		{
			byte[] der = GetRawCertData();
			byte[] hash;
			switch (GetSignatureHashAlgorithm())
			{
			case SignatureHashAlgorithm.SHA384:
				hash = System.Security.Cryptography.SHA384.HashData(der);
				break;
			case SignatureHashAlgorithm.SHA512:
				hash = System.Security.Cryptography.SHA512.HashData(der);
				break;
			default:
				hash = System.Security.Cryptography.SHA256.HashData(der);
				break;
			}
			return new Rebex.Security.Authentication.ChannelBinding(specification.rfgwp, hash);
		}

		/// <summary>
		/// Returns the hash algorithm of the issuer's signature; an RSASSA-PSS signature names it
		/// in its parameters, SHA-1 when they leave it out.
		/// </summary>
		public SignatureHashAlgorithm GetSignatureHashAlgorithm()
		{
			AlgorithmIdentifier identifier = GetSignatureAlgorithmIdentifier();
			switch (identifier.Oid.Value)
			{
			case "1.2.840.113549.1.1.3":
				return SignatureHashAlgorithm.MD4;
			case "1.2.840.113549.1.1.4":
				return SignatureHashAlgorithm.MD5;
			case "1.2.840.113549.1.1.5":
			case "1.2.840.10045.4.1":
			case "1.2.840.10040.4.3":
				return SignatureHashAlgorithm.SHA1;
			case "1.2.840.113549.1.1.14":
			case "1.2.840.10045.4.3.1":
			case "2.16.840.1.101.3.4.3.1":
				return SignatureHashAlgorithm.SHA224;
			case "1.2.840.113549.1.1.11":
			case "1.2.840.10045.4.3.2":
			case "2.16.840.1.101.3.4.3.2":
				return SignatureHashAlgorithm.SHA256;
			case "1.2.840.113549.1.1.12":
			case "1.2.840.10045.4.3.3":
				return SignatureHashAlgorithm.SHA384;
			case "1.2.840.113549.1.1.13":
			case "1.2.840.10045.4.3.4":
				return SignatureHashAlgorithm.SHA512;
			case "1.2.840.113549.1.1.10":
				return GetPssHashAlgorithm(identifier.Parameters);
			default:
				return SignatureHashAlgorithm.Unsupported;
			}
		}

		private static SignatureHashAlgorithm GetPssHashAlgorithm(byte[] parameters)
		{
			if (parameters == null)
			{
				return SignatureHashAlgorithm.SHA1;
			}
			AsnReader pss = new AsnReader(parameters, AsnEncodingRules.BER).ReadSequence();
			Asn1Tag hashTag = new Asn1Tag(TagClass.ContextSpecific, 0);
			if (!pss.HasData || !pss.PeekTag().HasSameClassAndValue(hashTag))
			{
				return SignatureHashAlgorithm.SHA1;
			}
			string hashOid = pss.ReadSequence(hashTag).ReadSequence().ReadObjectIdentifier();
			switch (hashOid)
			{
			case "1.3.14.3.2.26":
				return SignatureHashAlgorithm.SHA1;
			case "2.16.840.1.101.3.4.2.4":
				return SignatureHashAlgorithm.SHA224;
			case "2.16.840.1.101.3.4.2.1":
				return SignatureHashAlgorithm.SHA256;
			case "2.16.840.1.101.3.4.2.2":
				return SignatureHashAlgorithm.SHA384;
			case "2.16.840.1.101.3.4.2.3":
				return SignatureHashAlgorithm.SHA512;
			default:
				return SignatureHashAlgorithm.Unsupported;
			}
		}

		/// <summary>
		/// The key algorithm that the issuer's signature algorithm implies.
		/// </summary>
		internal KeyAlgorithm iwssa()
		{
			string oid = GetSignatureAlgorithmIdentifier().Oid.Value;
			if (oid.StartsWith("1.2.840.113549.1.1.", StringComparison.Ordinal))
			{
				return KeyAlgorithm.RSA;
			}
			if (oid.StartsWith("1.2.840.10045.4.", StringComparison.Ordinal))
			{
				return KeyAlgorithm.ECDsa;
			}
			switch (oid)
			{
			case "1.2.840.10040.4.3":
			case "2.16.840.1.101.3.4.3.1":
			case "2.16.840.1.101.3.4.3.2":
				return KeyAlgorithm.DSA;
			default:
				return ToKeyAlgorithm(oid);
			}
		}

		/// <summary>
		/// The object identifier of the curve of an elliptic-curve key, or null when the key
		/// parameters are not a named curve.
		/// </summary>
		internal string cdudn()
		{
			byte[] parameters = GetKeyAlgorithmIdentifier().Parameters;
			if (parameters == null || parameters.Length == 0 || parameters[0] != 6)
			{
				return null;
			}
			return AsnDecoder.ReadObjectIdentifier(parameters, AsnEncodingRules.BER, out _);
		}

		internal X509Certificate2 llbkt()
		{
			return certificate;
		}

		/// <summary>
		/// Signs a message with the certificate's private key. ECDSA and DSA signatures come out DER
		/// encoded as in X.509 and TLS; EdDSA and ML-DSA keys sign through AsymmetricKeyAlgorithm.
		/// </summary>
		internal byte[] SignMessage(byte[] message, Rebex.Security.Cryptography.SignatureParameters parameters)
		{
			RSA rsa = certificate.GetRSAPrivateKey();
			if (rsa != null)
			{
				using (rsa)
				{
					return rsa.SignData(message, GetHashName(parameters), GetRsaPadding(parameters));
				}
			}
			ECDsa ecdsa = certificate.GetECDsaPrivateKey();
			if (ecdsa != null)
			{
				using (ecdsa)
				{
					return ecdsa.SignData(message, GetHashName(parameters), DSASignatureFormat.Rfc3279DerSequence);
				}
			}
			if (privateKey == null)
			{
				throw new CertificateException("The certificate has no associated private key.");
			}
			using (Rebex.Security.Cryptography.AsymmetricKeyAlgorithm signer = new Rebex.Security.Cryptography.AsymmetricKeyAlgorithm())
			{
				signer.ImportKey(privateKey);
				return signer.SignMessage(message, parameters);
			}
		}

		/// <summary>
		/// Verifies a signature of a message with the certificate's public key; see SignMessage for the encodings.
		/// </summary>
		internal bool VerifyMessage(byte[] message, byte[] signature, Rebex.Security.Cryptography.SignatureParameters parameters)
		{
			RSA rsa = certificate.GetRSAPublicKey();
			if (rsa != null)
			{
				using (rsa)
				{
					return rsa.VerifyData(message, signature, GetHashName(parameters), GetRsaPadding(parameters));
				}
			}
			ECDsa ecdsa = certificate.GetECDsaPublicKey();
			if (ecdsa != null)
			{
				using (ecdsa)
				{
					return ecdsa.VerifyData(message, signature, GetHashName(parameters), DSASignatureFormat.Rfc3279DerSequence);
				}
			}
			PublicKeyInfo publicKey = new PublicKeyInfo();
			AsnSerializer.iyfpu(publicKey, certificate.PublicKey.ExportSubjectPublicKeyInfo());
			using (Rebex.Security.Cryptography.AsymmetricKeyAlgorithm verifier = new Rebex.Security.Cryptography.AsymmetricKeyAlgorithm())
			{
				verifier.ImportKey(publicKey);
				return verifier.VerifyMessage(message, signature, parameters);
			}
		}

		private static HashAlgorithmName GetHashName(Rebex.Security.Cryptography.SignatureParameters parameters)
		{
			switch (parameters.HashAlgorithm)
			{
			case SignatureHashAlgorithm.SHA1:
				return HashAlgorithmName.SHA1;
			case SignatureHashAlgorithm.SHA256:
				return HashAlgorithmName.SHA256;
			case SignatureHashAlgorithm.SHA384:
				return HashAlgorithmName.SHA384;
			case SignatureHashAlgorithm.SHA512:
				return HashAlgorithmName.SHA512;
			default:
				throw new CryptographicException("Unsupported hash algorithm.");
			}
		}

		private static RSASignaturePadding GetRsaPadding(Rebex.Security.Cryptography.SignatureParameters parameters)
		{
			return parameters.PaddingScheme == Rebex.Security.Cryptography.SignaturePadding.Pss ? RSASignaturePadding.Pss : RSASignaturePadding.Pkcs1;
		}

		/// <summary>
		/// The OCSP response that a TLS server stapled to this certificate, or null.
		/// </summary>
		internal pririvia.kvtrp byiqj { get; set; }

		private static KeyAlgorithm ToKeyAlgorithm(string oid)
		{
			switch (oid)
			{
			case "1.2.840.113549.1.1.1":
				return KeyAlgorithm.RSA;
			case "1.2.840.10040.4.1":
				return KeyAlgorithm.DSA;
			case "1.2.840.10045.2.1":
				return KeyAlgorithm.ECDsa;
			case "1.3.101.112":
				return KeyAlgorithm.ED25519;
			case "2.16.840.1.101.3.4.3.17":
			case "2.16.840.1.101.3.4.3.18":
			case "2.16.840.1.101.3.4.3.19":
				return KeyAlgorithm.MLDsa;
			default:
				return KeyAlgorithm.Unsupported;
			}
		}
	}
}
