/*
 * A key held in one of the platform's RSA, DSA, ECDsa or ECDiffieHellman objects. The first
 * object serves the public operations; the second is the same object when the private key is
 * present, and null for a public key alone. An ECDH key derives key material with another
 * party's raw public point through the platform's own derivation functions. An RSA key also
 * encrypts and decrypts.
 */
using System;
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
using pririvia;

namespace Rebex.Security.Cryptography
{
	internal class PlatformAsymmetricKey : pqnwh, hcnuw, yjhbj
	{
		private readonly AsymmetricAlgorithm privateKey;

		public PlatformAsymmetricKey(AsymmetricAlgorithm key, AsymmetricAlgorithm privateKey)
			: base(key, true)
		{
			this.privateKey = privateKey;
		}

		public override AsymmetricKeyAlgorithmId AlgorithmId
		{
			get
			{
				AsymmetricAlgorithm key = msuiv;
				if (key is RSA)
				{
					return AsymmetricKeyAlgorithmId.RSA;
				}
				if (key is DSA)
				{
					return AsymmetricKeyAlgorithmId.DSA;
				}
				if (key is ECDsa)
				{
					return AsymmetricKeyAlgorithmId.ECDsa;
				}
				return AsymmetricKeyAlgorithmId.ECDH;
			}
		}

		public override string AlgorithmName
		{
			get { return AsymmetricKeyAlgorithmNames.GetName(GetPublicKeyInfo().KeyAlgorithm, AlgorithmId, KeySize); }
		}

		public override byte[] SignHash(byte[] hash, SignatureParameters parameters)
		{
			EnsurePrivateKey();
			return base.SignHash(hash, parameters);
		}

		public override PrivateKeyInfo GetPrivateKeyInfo(bool includePublic)
		{
			EnsurePrivateKey();
			return base.GetPrivateKeyInfo(includePublic);
		}

		/// <summary>
		/// Returns a deriver of key material agreed with the other party's raw public point.
		/// </summary>
		public KeyMaterialDeriver ergmi(byte[] otherRawPublicKey)
		{
			ECDiffieHellman dh = msuiv as ECDiffieHellman;
			if (dh == null)
			{
				throw new CryptographicException("Not supported for this key algorithm.");
			}
			EnsurePrivateKey();

			ECParameters parameters = dh.ExportParameters(false);
			int length = (otherRawPublicKey.Length - 1) / 2;
			if (otherRawPublicKey.Length < 3 || otherRawPublicKey[0] != 4 || otherRawPublicKey.Length != 2 * length + 1 || length != parameters.Q.X.Length)
			{
				throw new CryptographicException("Invalid public key.");
			}

			ECParameters other = new ECParameters();
			other.Curve = parameters.Curve;
			other.Q.X = new byte[length];
			other.Q.Y = new byte[length];
			Buffer.BlockCopy(otherRawPublicKey, 1, other.Q.X, 0, length);
			Buffer.BlockCopy(otherRawPublicKey, 1 + length, other.Q.Y, 0, length);
			using (ECDiffieHellman otherKey = ECDiffieHellman.Create(other))
			{
				return new EcdhKeyMaterialDeriver(dh, otherKey.PublicKey);
			}
		}

		public bool rutke(ucuop parameters)
		{
			if (!(msuiv is RSA))
			{
				return false;
			}
			return parameters.panab != EncryptionPaddingScheme.Oaep || parameters.fhtyp == parameters.kioug;
		}

		public byte[] xruzr(byte[] data, ucuop parameters)
		{
			return GetRsa().Encrypt(data, GetPadding(parameters));
		}

		public byte[] Decrypt(byte[] data, ucuop parameters)
		{
			EnsurePrivateKey();
			return GetRsa().Decrypt(data, GetPadding(parameters));
		}

		private RSA GetRsa()
		{
			RSA rsa = msuiv as RSA;
			if (rsa == null)
			{
				throw new CryptographicException("Encryption is not supported by this algorithm.");
			}
			return rsa;
		}

		private static RSAEncryptionPadding GetPadding(ucuop parameters)
		{
			if (parameters.panab != EncryptionPaddingScheme.Oaep)
			{
				return RSAEncryptionPadding.Pkcs1;
			}
			if (parameters.fhtyp != parameters.kioug || (parameters.dbthy != null && parameters.dbthy.Length != 0))
			{
				throw new CryptographicException("OAEP parameters are not supported for this key.");
			}
			switch (parameters.fhtyp)
			{
			case HashingAlgorithmId.SHA1:
				return RSAEncryptionPadding.OaepSHA1;
			case HashingAlgorithmId.SHA256:
				return RSAEncryptionPadding.OaepSHA256;
			case HashingAlgorithmId.SHA384:
				return RSAEncryptionPadding.OaepSHA384;
			case HashingAlgorithmId.SHA512:
				return RSAEncryptionPadding.OaepSHA512;
			default:
				throw new CryptographicException("OAEP hash algorithm is not supported for this key.");
			}
		}

		private void EnsurePrivateKey()
		{
			if (privateKey == null)
			{
				throw new CryptographicException("Private key is not available.");
			}
		}

		/// <summary>
		/// Derives key material with the platform's ECDH functions: TRUNCATE gives the raw secret,
		/// HASH and HMAC hash it with the prepended and appended data, TLS_PRF runs the TLS PRF.
		/// </summary>
		private class EcdhKeyMaterialDeriver : KeyMaterialDeriver
		{
			private readonly ECDiffieHellman dh;

			private readonly ECDiffieHellmanPublicKey otherPublicKey;

			public EcdhKeyMaterialDeriver(ECDiffieHellman dh, ECDiffieHellmanPublicKey otherPublicKey)
			{
				this.dh = dh;
				this.otherPublicKey = otherPublicKey;
			}

			public override byte[] DeriveKeyMaterial(KeyDerivationParameters parameters)
			{
				if (parameters == null)
				{
					throw new ArgumentNullException("parameters");
				}
				switch (parameters.KeyDerivationFunction)
				{
				case "TRUNCATE":
					return dh.DeriveRawSecretAgreement(otherPublicKey);
				case "HASH":
					return dh.DeriveKeyFromHash(otherPublicKey, RawSecretKeyMaterialDeriver.GetHashName(parameters), parameters.SecretPrepend, parameters.SecretAppend);
				case "HMAC":
					return dh.DeriveKeyFromHmac(otherPublicKey, RawSecretKeyMaterialDeriver.GetHashName(parameters), parameters.HmacKey, parameters.SecretPrepend, parameters.SecretAppend);
				case "TLS_PRF":
					RawSecretKeyMaterialDeriver.CheckTlsPrf(parameters);
					return dh.DeriveKeyTls(otherPublicKey, parameters.txzip, parameters.wodui);
				default:
					throw new CryptographicException("Unsupported key derivation function.");
				}
			}

			internal override void bkdzm(bool disposing)
			{
				if (disposing)
				{
					otherPublicKey.Dispose();
				}
				base.bkdzm(disposing);
			}
		}
	}
}
