using System;
using System.Security.Cryptography;
using System.Text;
using Rebex.Security.Certificates;

namespace pririvia
{
	/// <summary>
	/// The pseudo-random function of TLS 1.0-1.2 (RFC 2246 5, RFC 5246 5) and the handshake hash it is fed:
	/// P_MD5 XOR P_SHA1 over the two halves of the secret before TLS 1.2, P_hash of the suite's hash in TLS 1.2.
	/// </summary>
	internal static class TlsPrf
	{
		public static byte[] Derive(SignatureHashAlgorithm hash, byte[] secret, string label, byte[] seed, int length)
		{
			return Derive(hash, secret, Encoding.ASCII.GetBytes(label), seed, length);
		}

		public static byte[] Derive(SignatureHashAlgorithm hash, byte[] secret, byte[] label, byte[] seed, int length)
		{
			byte[] labelSeed = ByteUtil.dhset(label, seed);
			if (hash != SignatureHashAlgorithm.MD5SHA1)
				return Expand(GetHashName(hash), secret, labelSeed, length);

			int half = (secret.Length + 1) / 2;
			byte[] first = new byte[half];
			byte[] second = new byte[half];
			Array.Copy(secret, 0, first, 0, half);
			Array.Copy(secret, secret.Length - half, second, 0, half);
			byte[] result = Expand(HashAlgorithmName.MD5, first, labelSeed, length);
			byte[] sha = Expand(HashAlgorithmName.SHA1, second, labelSeed, length);
			for (int i = 0; i < length; i++)
				result[i] ^= sha[i];
			return result;
		}

		/// <summary>
		/// The hash of the handshake messages so far: MD5 followed by SHA-1 before TLS 1.2.
		/// </summary>
		public static byte[] Hash(SignatureHashAlgorithm hash, byte[] data)
		{
			if (hash == SignatureHashAlgorithm.MD5SHA1)
				return ByteUtil.dhset(MD5.HashData(data), SHA1.HashData(data));
			using (IncrementalHash h = IncrementalHash.CreateHash(GetHashName(hash)))
			{
				h.AppendData(data);
				return h.GetHashAndReset();
			}
		}

		public static HashAlgorithmName GetHashName(SignatureHashAlgorithm hash)
		{
			switch (hash)
			{
				case SignatureHashAlgorithm.MD5: return HashAlgorithmName.MD5;
				case SignatureHashAlgorithm.SHA1: return HashAlgorithmName.SHA1;
				case SignatureHashAlgorithm.SHA384: return HashAlgorithmName.SHA384;
				case SignatureHashAlgorithm.SHA512: return HashAlgorithmName.SHA512;
				default: return HashAlgorithmName.SHA256;
			}
		}

		private static byte[] Expand(HashAlgorithmName hash, byte[] secret, byte[] seed, int length)
		{
			byte[] result = new byte[length];
			using (IncrementalHash hmac = IncrementalHash.CreateHMAC(hash, secret))
			{
				byte[] a = seed;
				int done = 0;
				while (done < length)
				{
					hmac.AppendData(a);
					a = hmac.GetHashAndReset();
					hmac.AppendData(a);
					hmac.AppendData(seed);
					byte[] block = hmac.GetHashAndReset();
					int count = Math.Min(block.Length, length - done);
					Array.Copy(block, 0, result, done, count);
					done += count;
				}
			}
			return result;
		}
	}
}
