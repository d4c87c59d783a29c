/*
 * RSA computed with big-integer modular powers, for what the platform's RSA refuses: chiefly the
 * PKCS#1 v1.5 signature over a bare MD5+SHA-1 hash of the old TLS versions, which has no
 * DigestInfo around it. It signs and verifies with PKCS#1 v1.5 padding and encrypts with PKCS#1
 * v1.5 padding; PSS and OAEP are left to the platform.
 */
using System;
using System.Security.Cryptography;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography.Pkcs;
using pririvia;
using Num = System.Numerics.BigInteger;

namespace Rebex.Security.Cryptography
{
	internal sealed class RSAManaged : IAsymmetricKeyInternal, ISignerInternal, yjhbj, IKeyInfoProviderInternal, IDisposable
	{
		private RSAParameters parameters;

		private readonly bool hasPrivateKey;

		private RSAManaged(RSAParameters parameters, bool hasPrivateKey)
		{
			this.parameters = parameters;
			this.hasPrivateKey = hasPrivateKey;
		}

		public string AlgorithmName
		{
			get { return AsymmetricKeyAlgorithmNames.GetName(AlgorithmIdentifier.FromOid(PublicKeyInfo.RsaOid), AsymmetricKeyAlgorithmId.RSA, KeySize); }
		}

		public AsymmetricKeyAlgorithmId AlgorithmId
		{
			get { return AsymmetricKeyAlgorithmId.RSA; }
		}

		public int KeySize
		{
			get { return (int)ToNumber(parameters.Modulus).GetBitLength(); }
		}

		/// <summary>
		/// Returns the factory of managed RSA keys for an RSA algorithm name, or null.
		/// </summary>
		public static IAsymmetricKeyAlgorithmAdapterInternal CreateAdapterOrNull(string algorithm)
		{
			if (CryptoHelper.UseFipsAlgorithmsOnly)
			{
				return null;
			}
			AsymmetricKeyAlgorithmId algorithmId;
			int keySize;
			if (!AsymmetricKeyAlgorithmNames.TryParse(algorithm, out algorithmId, out keySize) || algorithmId != AsymmetricKeyAlgorithmId.RSA)
			{
				return null;
			}
			return new AlgorithmAdapter(keySize);
		}

		bool ISignerInternal.obvtf(SignatureParameters parameters)
		{
			return parameters.PaddingScheme == SignaturePadding.Pkcs1 && GetDigestPrefix(parameters.HashAlgorithm) != null;
		}

		byte[] ISignerInternal.SignHash(byte[] hash, SignatureParameters parameters)
		{
			if (!hasPrivateKey)
			{
				throw new CryptographicException("Private key is not available.");
			}
			byte[] block = EncodeSignatureBlock(hash, parameters);
			Num m = ToNumber(block);
			Num s = Num.ModPow(m, ToNumber(this.parameters.D), ToNumber(this.parameters.Modulus));
			return ToBytes(s, block.Length);
		}

		bool ISignerInternal.VerifyHash(byte[] hash, byte[] signature, SignatureParameters parameters)
		{
			byte[] block = EncodeSignatureBlock(hash, parameters);
			if (signature == null || signature.Length != block.Length)
			{
				return false;
			}
			Num s = ToNumber(signature);
			Num n = ToNumber(this.parameters.Modulus);
			if (s >= n)
			{
				return false;
			}
			byte[] decoded = ToBytes(Num.ModPow(s, ToNumber(this.parameters.Exponent), n), block.Length);
			return CryptographicOperations.FixedTimeEquals(decoded, block);
		}

		bool yjhbj.rutke(ucuop parameters)
		{
			return parameters.panab != EncryptionPaddingScheme.Oaep;
		}

		byte[] yjhbj.xruzr(byte[] data, ucuop parameters)
		{
			CheckEncryptionPadding(parameters);
			int length = ModulusLength;
			if (data.Length > length - 11)
			{
				throw new CryptographicException("Data too long.");
			}
			// 00 02 || nonzero random padding || 00 || data
			byte[] block = new byte[length];
			block[1] = 2;
			int paddingEnd = length - data.Length - 1;
			byte[] random = new byte[1];
			for (int i = 2; i < paddingEnd; i++)
			{
				do
				{
					CryptoHelper.GetRandomBytes(random);
				}
				while (random[0] == 0);
				block[i] = random[0];
			}
			Buffer.BlockCopy(data, 0, block, paddingEnd + 1, data.Length);
			Num c = Num.ModPow(ToNumber(block), ToNumber(this.parameters.Exponent), ToNumber(this.parameters.Modulus));
			return ToBytes(c, length);
		}

		byte[] yjhbj.Decrypt(byte[] data, ucuop parameters)
		{
			CheckEncryptionPadding(parameters);
			if (!hasPrivateKey)
			{
				throw new CryptographicException("Private key is not available.");
			}
			int length = ModulusLength;
			Num n = ToNumber(this.parameters.Modulus);
			Num c = ToNumber(data);
			if (data.Length > length || c >= n)
			{
				throw new CryptographicException("Invalid data.");
			}
			byte[] block = ToBytes(Num.ModPow(c, ToNumber(this.parameters.D), n), length);
			int separator = (block[0] == 0 && block[1] == 2) ? Array.IndexOf(block, (byte)0, 2) : -1;
			if (separator < 10)
			{
				throw new CryptographicException("Decryption failed.");
			}
			byte[] result = new byte[length - separator - 1];
			Buffer.BlockCopy(block, separator + 1, result, 0, result.Length);
			return result;
		}

		CspParameters IKeyInfoProviderInternal.GetCapiParameters()
		{
			return null;
		}

		PublicKeyInfo IKeyInfoProviderInternal.GetPublicKeyInfo()
		{
			RSAParameters publicParameters = new RSAParameters();
			publicParameters.Modulus = parameters.Modulus;
			publicParameters.Exponent = parameters.Exponent;
			return new PublicKeyInfo(publicParameters);
		}

		PrivateKeyInfo IKeyInfoProviderInternal.GetPrivateKeyInfo(bool includePublic)
		{
			if (!hasPrivateKey)
			{
				throw new CryptographicException("Private key is not available.");
			}
			return new PrivateKeyInfo(parameters);
		}

		public void Dispose()
		{
			if (parameters.D != null)
			{
				Array.Clear(parameters.D, 0, parameters.D.Length);
			}
		}

		private int ModulusLength
		{
			get { return (KeySize + 7) / 8; }
		}

		/// <summary>
		/// 00 01 || FF padding || 00 || DigestInfo, where the MD5+SHA-1 hash stands alone.
		/// </summary>
		private byte[] EncodeSignatureBlock(byte[] hash, SignatureParameters parameters)
		{
			if (parameters.PaddingScheme != SignaturePadding.Pkcs1)
			{
				throw new CryptographicException("Padding scheme is not supported for this key.");
			}
			byte[] prefix = GetDigestPrefix(parameters.HashAlgorithm);
			if (prefix == null)
			{
				throw new CryptographicException("Hash algorithm is not supported for this key.");
			}
			int length = ModulusLength;
			int dataLength = prefix.Length + hash.Length;
			if (dataLength > length - 11)
			{
				throw new CryptographicException("Key is too short for the hash.");
			}
			byte[] block = new byte[length];
			block[1] = 1;
			int dataStart = length - dataLength;
			for (int i = 2; i < dataStart - 1; i++)
			{
				block[i] = 0xFF;
			}
			Buffer.BlockCopy(prefix, 0, block, dataStart, prefix.Length);
			Buffer.BlockCopy(hash, 0, block, dataStart + prefix.Length, hash.Length);
			return block;
		}

		/// <summary>
		/// The DER DigestInfo up to the digest itself, empty for MD5+SHA-1, null when unknown.
		/// </summary>
		private static byte[] GetDigestPrefix(SignatureHashAlgorithm hashAlgorithm)
		{
			string oid;
			switch (hashAlgorithm)
			{
			case SignatureHashAlgorithm.MD5SHA1:
				return new byte[0];
			case SignatureHashAlgorithm.MD5:
				oid = "1.2.840.113549.2.5";
				break;
			case SignatureHashAlgorithm.SHA1:
				oid = "1.3.14.3.2.26";
				break;
			case SignatureHashAlgorithm.SHA224:
				oid = "2.16.840.1.101.3.4.2.4";
				break;
			case SignatureHashAlgorithm.SHA256:
				oid = "2.16.840.1.101.3.4.2.1";
				break;
			case SignatureHashAlgorithm.SHA384:
				oid = "2.16.840.1.101.3.4.2.2";
				break;
			case SignatureHashAlgorithm.SHA512:
				oid = "2.16.840.1.101.3.4.2.3";
				break;
			default:
				return null;
			}
			int length = AlgorithmNames.GetHashSize(hashAlgorithm);
			byte[] encoded = DerWriter.xpitq(new DigestInfo((ObjectIdentifier)oid, new byte[length]));
			Array.Resize(ref encoded, encoded.Length - length);
			return encoded;
		}

		private static void CheckEncryptionPadding(ucuop parameters)
		{
			if (parameters.panab == EncryptionPaddingScheme.Oaep)
			{
				throw new CryptographicException("Padding scheme is not supported for this key.");
			}
		}

		private static Num ToNumber(byte[] value)
		{
			return new Num(value, true, true);
		}

		private static byte[] ToBytes(Num value, int length)
		{
			byte[] bytes = value.ToByteArray(true, true);
			if (bytes.Length == length)
			{
				return bytes;
			}
			byte[] result = new byte[length];
			Buffer.BlockCopy(bytes, 0, result, length - bytes.Length, bytes.Length);
			return result;
		}

		private class AlgorithmAdapter : IAsymmetricKeyAlgorithmAdapterInternal
		{
			private readonly int keySize;

			public AlgorithmAdapter(int keySize)
			{
				this.keySize = keySize;
			}

			public IAsymmetricKeyInternal FromPrivateKeyInfo(PrivateKeyInfo privateKeyInfo)
			{
				return new RSAManaged(privateKeyInfo.GetRSAParameters(), true);
			}

			public IAsymmetricKeyInternal FromPublicKeyInfo(PublicKeyInfo publicKeyInfo)
			{
				return new RSAManaged(publicKeyInfo.GetRSAParameters(), false);
			}

			public IAsymmetricKeyInternal CreateKey()
			{
				using (RSA rsa = RSA.Create((keySize != 0) ? keySize : 2048))
				{
					return new RSAManaged(rsa.ExportParameters(true), true);
				}
			}
		}
	}
}
