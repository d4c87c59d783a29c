using System;
using System.Security.Cryptography;
using Rebex.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// HKDF (RFC 5869): Extract and Expand.
	/// </summary>
	internal static class nhizn
	{
		/// <summary>
		/// HKDF-Extract: the pseudorandom key of the salt and the input keying material.
		/// </summary>
		public static szrfj ezdhc(ArraySlice<byte> salt, fpvae inputKeyingMaterial, int hashLength, HashingAlgorithmId hashAlgorithm)
		{
			if (!inputKeyingMaterial.kvopw)
			{
				throw new ArgumentException("inputKeyingMaterial");
			}
			byte[] prk = new byte[hashLength];
			int written = HKDF.Extract(HashingAlgorithm.GetName(hashAlgorithm), inputKeyingMaterial.hnfdr.ToArray(), salt.ToArray(), prk);
			if (written != hashLength)
			{
				throw new ArgumentException("hashLength");
			}
			return new szrfj(prk);
		}

		/// <summary>
		/// HKDF-Expand: output keying material of the given length from the pseudorandom key and the info.
		/// </summary>
		public static mbbih pbpar(szrfj pseudoRandomKey, ArraySlice<byte> info, int hashLength, int outputLength, HashingAlgorithmId hashAlgorithm)
		{
			ArraySlice<byte> prk = pseudoRandomKey;
			if (prk.Count < hashLength)
			{
				throw new ArgumentException("pseudoRandomKey");
			}
			if (outputLength <= 0 || outputLength > 255 * hashLength)
			{
				throw new ArgumentOutOfRangeException("outputLength");
			}
			byte[] okm = new byte[outputLength];
			HKDF.Expand(HashingAlgorithm.GetName(hashAlgorithm), prk.ToArray(), okm, info.ToArray());
			return new mbbih(okm);
		}
	}
}
