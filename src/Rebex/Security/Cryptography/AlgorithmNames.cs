using System.Security.Cryptography;
using Rebex.Security.Certificates;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Names and identifiers of algorithms.
	/// </summary>
	internal static class AlgorithmNames
	{
		/// <summary>
		/// Returns the display name of a signature hash algorithm, e.g. "SHA-256".
		/// </summary>
		public static string GetHashAlgorithmName(SignatureHashAlgorithm algorithm)
		{
			switch (algorithm)
			{
				case SignatureHashAlgorithm.MD4: return "MD4";
				case SignatureHashAlgorithm.MD5: return "MD5";
				case SignatureHashAlgorithm.MD5SHA1: return "MD5SHA1";
				case SignatureHashAlgorithm.SHA1: return "SHA-1";
				case SignatureHashAlgorithm.SHA224: return "SHA-224";
				case SignatureHashAlgorithm.SHA256: return "SHA-256";
				case SignatureHashAlgorithm.SHA384: return "SHA-384";
				case SignatureHashAlgorithm.SHA512: return "SHA-512";
				default: return algorithm.ToString();
			}
		}

		/// <summary>
		/// Maps a signature hash algorithm to the hashing algorithm that computes it.
		/// </summary>
		/// <exception cref="CryptographicException">The value has no single hashing algorithm (Unsupported, MD5SHA1).</exception>
		public static HashingAlgorithmId GetHashingAlgorithmId(SignatureHashAlgorithm algorithm)
		{
			switch (algorithm)
			{
				case SignatureHashAlgorithm.MD4: return HashingAlgorithmId.MD4;
				case SignatureHashAlgorithm.MD5: return HashingAlgorithmId.MD5;
				case SignatureHashAlgorithm.SHA1: return HashingAlgorithmId.SHA1;
				case SignatureHashAlgorithm.SHA224: return HashingAlgorithmId.SHA224;
				case SignatureHashAlgorithm.SHA256: return HashingAlgorithmId.SHA256;
				case SignatureHashAlgorithm.SHA384: return HashingAlgorithmId.SHA384;
				case SignatureHashAlgorithm.SHA512: return HashingAlgorithmId.SHA512;
				default: throw new CryptographicException("Hash algorithm '" + GetHashAlgorithmName(algorithm) + "' is not supported.");
			}
		}

		/// <summary>
		/// Returns the hash size in bytes.
		/// </summary>
		public static int GetHashSize(SignatureHashAlgorithm algorithm)
		{
			return HashingAlgorithm.crtil(GetHashingAlgorithmId(algorithm)).Value;
		}
	}
}
