/*
 * Key algorithm names for the CNG keys. kbadu parses an elliptic-curve key name, either the
 * library's ("ecdsa-sha2-nistp256", "ecdh-sha2-nistp384", "curve25519-sha256") or the CNG one
 * ("ECDSA_P256", "ECDH_P521"), into the library name, the algorithm, the curve OID, the length of
 * a coordinate in bytes, the key size in bits, the magic of the CNG public key blob and the hash
 * that goes with the curve. vusfp gives the key size of any known name (0 for an unknown one), and
 * hmzgz the algorithm identifier of a public key with the name.
 */
using System;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace pririvia
{
	internal static class eodht
	{
		private const string EcPublicKeyOid = "1.2.840.10045.2.1";

		private const string X25519Oid = "1.3.101.110";

		public static bool kbadu(string name, out string algorithmName, out AsymmetricKeyAlgorithmId algorithm, out string curveOid, out int fieldLength, out int keySize, out int publicMagic, out HashingAlgorithmId hashAlgorithm)
		{
			algorithmName = null;
			algorithm = AsymmetricKeyAlgorithmId.ECDsa;
			curveOid = null;
			fieldLength = 0;
			keySize = 0;
			publicMagic = 0;
			hashAlgorithm = default(HashingAlgorithmId);
			if (name == null)
			{
				return false;
			}

			string curve;
			if (name == SshAlgorithmNames.nyobj)
			{
				algorithmName = name;
				algorithm = AsymmetricKeyAlgorithmId.ECDH;
				curveOid = X25519Oid;
				fieldLength = 32;
				keySize = 256;
				publicMagic = 0x504B4345;
				hashAlgorithm = HashingAlgorithmId.SHA256;
				return true;
			}
			if (name.StartsWith(SshAlgorithmNames.bersy, StringComparison.Ordinal) || name.StartsWith("ECDSA_", StringComparison.Ordinal))
			{
				algorithm = AsymmetricKeyAlgorithmId.ECDsa;
			}
			else if (name.StartsWith(SshAlgorithmNames.sjxcm, StringComparison.Ordinal) || name.StartsWith("ECDH_", StringComparison.Ordinal))
			{
				algorithm = AsymmetricKeyAlgorithmId.ECDH;
			}
			else
			{
				return false;
			}
			curve = name.Substring(name.IndexOfAny(new char[] { '-', '_' }) + 1);

			int magicIndex;
			switch (curve)
			{
			case "sha2-nistp256":
			case "P256":
				curve = "nistp256";
				curveOid = "1.2.840.10045.3.1.7";
				keySize = 256;
				hashAlgorithm = HashingAlgorithmId.SHA256;
				magicIndex = 1;
				break;
			case "sha2-nistp384":
			case "P384":
				curve = "nistp384";
				curveOid = "1.3.132.0.34";
				keySize = 384;
				hashAlgorithm = HashingAlgorithmId.SHA384;
				magicIndex = 3;
				break;
			case "sha2-nistp521":
			case "P521":
				curve = "nistp521";
				curveOid = "1.3.132.0.35";
				keySize = 521;
				hashAlgorithm = HashingAlgorithmId.SHA512;
				magicIndex = 5;
				break;
			default:
				return false;
			}

			// "ECS1", "ECK1" and so on: the digit tells the curve, the letter the algorithm.
			publicMagic = 0x00004345 | (((algorithm == AsymmetricKeyAlgorithmId.ECDH) ? 'K' : 'S') << 16) | (('0' + magicIndex) << 24);
			fieldLength = (keySize + 7) / 8;
			algorithmName = ((algorithm == AsymmetricKeyAlgorithmId.ECDH) ? SshAlgorithmNames.sjxcm : SshAlgorithmNames.bersy) + "sha2-" + curve;
			return true;
		}

		public static int vusfp(string name)
		{
			AsymmetricKeyAlgorithmId algorithm;
			int keySize;
			if (!AsymmetricKeyAlgorithmNames.TryParse(name, out algorithm, out keySize))
			{
				return 0;
			}
			return keySize;
		}

		public static AlgorithmIdentifier hmzgz(string name)
		{
			string algorithmName, curveOid;
			AsymmetricKeyAlgorithmId algorithm;
			int fieldLength, keySize, publicMagic;
			HashingAlgorithmId hashAlgorithm;
			if (kbadu(name, out algorithmName, out algorithm, out curveOid, out fieldLength, out keySize, out publicMagic, out hashAlgorithm))
			{
				if (curveOid == X25519Oid)
				{
					return AlgorithmIdentifier.FromOid(X25519Oid);
				}
				return AlgorithmIdentifier.Create(new ObjectIdentifier(EcPublicKeyOid), new ObjectIdentifier(curveOid));
			}
			return AlgorithmIdentifier.FromAlgorithmName(name);
		}
	}
}
