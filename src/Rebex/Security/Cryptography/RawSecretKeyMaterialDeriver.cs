/*
 * Derives key material from an agreed secret held as bytes, the same way the platform's ECDH
 * functions do: TRUNCATE returns the secret, HASH hashes prepend || secret || append, HMAC keys
 * the same input with the HMAC key (or with the secret when there is none), and TLS_PRF returns
 * 48 bytes of the TLS 1.0/1.1 PRF of the label and seed.
 */
using System;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography
{
	internal class RawSecretKeyMaterialDeriver : KeyMaterialDeriver
	{
		private const int TlsPrfLength = 48;

		private readonly byte[] secret;

		public RawSecretKeyMaterialDeriver(byte[] secret)
		{
			this.secret = secret;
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
				return (byte[])secret.Clone();
			case "HASH":
				using (IncrementalHash hash = IncrementalHash.CreateHash(GetHashName(parameters)))
				{
					return Digest(hash, parameters);
				}
			case "HMAC":
				using (IncrementalHash hmac = IncrementalHash.CreateHMAC(GetHashName(parameters), parameters.HmacKey ?? secret))
				{
					return Digest(hmac, parameters);
				}
			case "TLS_PRF":
				CheckTlsPrf(parameters);
				return TlsPrf(parameters.txzip, parameters.wodui);
			default:
				throw new CryptographicException("Unsupported key derivation function.");
			}
		}

		internal override void bkdzm(bool disposing)
		{
			Array.Clear(secret, 0, secret.Length);
			base.bkdzm(disposing);
		}

		/// <summary>
		/// The hash of the parameters; SHA-1 when none is given, as with the platform's functions.
		/// </summary>
		internal static HashAlgorithmName GetHashName(KeyDerivationParameters parameters)
		{
			if (parameters.HashAlgorithm == default(HashingAlgorithmId))
			{
				return HashAlgorithmName.SHA1;
			}
			HashAlgorithmName name = HashingAlgorithm.GetName(parameters.HashAlgorithm);
			if (name.Name == null)
			{
				throw new CryptographicException("Hash algorithm is not supported for key derivation.");
			}
			return name;
		}

		internal static void CheckTlsPrf(KeyDerivationParameters parameters)
		{
			if (parameters.txzip == null || parameters.txzip.Length == 0)
			{
				throw new CryptographicException("Label required.");
			}
			if (parameters.wodui == null || parameters.wodui.Length == 0)
			{
				throw new CryptographicException("Seed required.");
			}
		}

		private byte[] Digest(IncrementalHash hash, KeyDerivationParameters parameters)
		{
			if (parameters.SecretPrepend != null)
			{
				hash.AppendData(parameters.SecretPrepend);
			}
			hash.AppendData(secret);
			if (parameters.SecretAppend != null)
			{
				hash.AppendData(parameters.SecretAppend);
			}
			return hash.GetHashAndReset();
		}

		private byte[] TlsPrf(byte[] label, byte[] seed)
		{
			return pririvia.TlsPrf.Derive(Rebex.Security.Certificates.SignatureHashAlgorithm.MD5SHA1, secret, label, seed, TlsPrfLength);
		}
	}
}
