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

		/// <summary>
		/// Returns the curve OID of an ECDSA SSH key type (RFC 5656 section 6.1): the three NIST
		/// curves have short names, any other curve is named by its OID, as in
		/// ecdsa-sha2-1.3.132.0.10.
		/// </summary>
		public static string GetCurveOid(string name)
		{
			const string prefix = "ecdsa-sha2-";
			if (name == null || !name.StartsWith(prefix, System.StringComparison.Ordinal))
			{
				throw new CryptographicException("Not an ECDSA key type.");
			}
			return PlatformKeyFactory.GetCurveOid(name) ?? name.Substring(prefix.Length);
		}

		/// <summary>
		/// Returns the curve identifier that SSH ECDSA key blobs carry after the key type, such as
		/// nistp256, from the named curve in an EC key's algorithm parameters.
		/// </summary>
		public static string GetSshKeyType(Pkcs.AlgorithmIdentifier keyAlgorithm)
		{
			byte[] parameters = keyAlgorithm.Parameters;
			if (parameters == null)
			{
				throw new CryptographicException("The key names no curve.");
			}
			string oid = System.Formats.Asn1.AsnDecoder.ReadObjectIdentifier(parameters, System.Formats.Asn1.AsnEncodingRules.DER, out _);
			switch (oid)
			{
				case "1.2.840.10045.3.1.7": return "nistp256";
				case "1.3.132.0.34": return "nistp384";
				case "1.3.132.0.35": return "nistp521";
				default: return oid;
			}
		}
	}
}
