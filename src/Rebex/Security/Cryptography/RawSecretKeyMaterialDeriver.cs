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
			byte[] labelSeed = new byte[label.Length + seed.Length];
			Buffer.BlockCopy(label, 0, labelSeed, 0, label.Length);
			Buffer.BlockCopy(seed, 0, labelSeed, label.Length, seed.Length);

			// The secret is split in two halves that share the middle byte when its length is odd.
			int half = (secret.Length + 1) / 2;
			byte[] s1 = new byte[half];
			byte[] s2 = new byte[half];
			Buffer.BlockCopy(secret, 0, s1, 0, half);
			Buffer.BlockCopy(secret, secret.Length - half, s2, 0, half);

			byte[] result = PHash(HashAlgorithmName.MD5, s1, labelSeed);
			byte[] sha1 = PHash(HashAlgorithmName.SHA1, s2, labelSeed);
			for (int i = 0; i < result.Length; i++)
			{
				result[i] ^= sha1[i];
			}
			return result;
		}

		private static byte[] PHash(HashAlgorithmName name, byte[] key, byte[] labelSeed)
		{
			byte[] result = new byte[TlsPrfLength];
			using (IncrementalHash hmac = IncrementalHash.CreateHMAC(name, key))
			{
				byte[] a = labelSeed;
				int offset = 0;
				while (offset < result.Length)
				{
					hmac.AppendData(a);
					a = hmac.GetHashAndReset();
					hmac.AppendData(a);
					hmac.AppendData(labelSeed);
					byte[] block = hmac.GetHashAndReset();
					int count = Math.Min(block.Length, result.Length - offset);
					Buffer.BlockCopy(block, 0, result, offset, count);
					offset += count;
				}
			}
			return result;
		}
	}
}
