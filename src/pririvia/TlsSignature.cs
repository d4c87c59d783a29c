using System;
using System.Numerics;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Rebex.Net;
using Rebex.Security.Certificates;

namespace pririvia
{
	/// <summary>
	/// The signatures of the TLS 1.0-1.2 handshake with a certificate's key: in TLS 1.2 by the
	/// SignatureAndHashAlgorithm (RSA PKCS #1, RSA-PSS, ECDSA); before it, RSA over MD5 and SHA-1 together
	/// without DigestInfo, or ECDSA over SHA-1.
	/// </summary>
	internal static class TlsSignature
	{
		/// <summary>
		/// Picks the scheme for the certificate's key among those the peer listed (two bytes each); SHA-256 when
		/// the peer listed none. Returns -1 before TLS 1.2.
		/// </summary>
		public static int Choose(Certificate certificate, TlsProtocol protocol, ArraySlice<byte> offered)
		{
			if (protocol < TlsProtocol.TLS12)
				return -1;
			int signature = IsEcdsa(certificate) ? 3 : 1;
			int[] preferred = { 0x0400 | signature, 0x0500 | signature, 0x0600 | signature, 0x0200 | signature };
			foreach (int scheme in preferred)
			{
				for (int i = 0; i + 1 < offered.Count; i += 2)
				{
					if ((offered[i] << 8) + offered[i + 1] == scheme)
						return scheme;
				}
			}
			return preferred[0];
		}

		public static bool IsEcdsa(Certificate certificate)
		{
			return certificate.GetKeyAlgorithmIdentifier().Oid.Value == "1.2.840.10045.2.1";
		}

		public static byte[] Sign(Certificate certificate, int scheme, byte[] data)
		{
			X509Certificate2 cert = certificate.llbkt();
			using (ECDsa ecdsa = cert.GetECDsaPrivateKey())
			{
				if (ecdsa != null)
					return ecdsa.SignData(data, GetHash(scheme), DSASignatureFormat.Rfc3279DerSequence);
			}
			using (RSA rsa = cert.GetRSAPrivateKey())
			{
				if (rsa == null)
					throw new TlsException(TlsAlertDescription.HandshakeFailure, "The certificate has no usable private key.");
				if (scheme < 0)
				{
					RSAParameters p = rsa.ExportParameters(true);
					BigInteger m = ToInteger(Pad(TlsPrf.Hash(SignatureHashAlgorithm.MD5SHA1, data), p.Modulus.Length));
					return ToBytes(BigInteger.ModPow(m, ToInteger(p.D), ToInteger(p.Modulus)), p.Modulus.Length);
				}
				return rsa.SignData(data, GetHash(scheme), IsPss(scheme) ? RSASignaturePadding.Pss : RSASignaturePadding.Pkcs1);
			}
		}

		/// <summary>
		/// Checks the signature with the certificate's public key and refuses a wrong one with decrypt_error.
		/// </summary>
		public static void Verify(Certificate certificate, int scheme, byte[] data, byte[] signature)
		{
			X509Certificate2 cert = certificate.llbkt();
			bool valid;
			try
			{
				using (ECDsa ecdsa = cert.GetECDsaPublicKey())
				using (RSA rsa = ecdsa == null ? cert.GetRSAPublicKey() : null)
				{
					if (ecdsa != null)
						valid = (scheme < 0 || (scheme & 0xFF) == 3) && ecdsa.VerifyData(data, signature, GetHash(scheme), DSASignatureFormat.Rfc3279DerSequence);
					else if (rsa == null)
						valid = false;
					else if (scheme < 0)
					{
						RSAParameters p = rsa.ExportParameters(false);
						BigInteger m = BigInteger.ModPow(ToInteger(signature), ToInteger(p.Exponent), ToInteger(p.Modulus));
						valid = CryptographicOperations.FixedTimeEquals(ToBytes(m, p.Modulus.Length), Pad(TlsPrf.Hash(SignatureHashAlgorithm.MD5SHA1, data), p.Modulus.Length));
					}
					else
						valid = ((scheme & 0xFF) == 1 || IsPss(scheme)) && rsa.VerifyData(data, signature, GetHash(scheme), IsPss(scheme) ? RSASignaturePadding.Pss : RSASignaturePadding.Pkcs1);
				}
			}
			catch (CryptographicException)
			{
				valid = false;
			}
			if (!valid)
				throw new TlsException(TlsAlertDescription.DecryptError, "The handshake signature is not valid.");
		}

		private static bool IsPss(int scheme)
		{
			return scheme >= 0x0804 && scheme <= 0x0806;
		}

		private static HashAlgorithmName GetHash(int scheme)
		{
			if (scheme < 0)
				return HashAlgorithmName.SHA1;
			switch (IsPss(scheme) ? scheme - 0x0804 + 4 : scheme >> 8)
			{
				case 2: return HashAlgorithmName.SHA1;
				case 4: return HashAlgorithmName.SHA256;
				case 5: return HashAlgorithmName.SHA384;
				case 6: return HashAlgorithmName.SHA512;
				default: throw new TlsException(TlsAlertDescription.IllegalParameter, "Unsupported signature algorithm.");
			}
		}

		private static byte[] Pad(byte[] hash, int length)
		{
			byte[] block = new byte[length];
			block[1] = 1;
			for (int i = 2; i < length - hash.Length - 1; i++)
				block[i] = 0xFF;
			hash.CopyTo(block, length - hash.Length);
			return block;
		}

		private static BigInteger ToInteger(byte[] data)
		{
			return new BigInteger(data, true, true);
		}

		private static byte[] ToBytes(BigInteger value, int length)
		{
			return ByteUtil.pcdvb(value.ToByteArray(true, true), length);
		}
	}
}
