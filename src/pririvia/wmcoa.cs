/*
 * Builds the ECPrivateKey structure (RFC 5915) that a PKCS#8 private key info holds for an
 * elliptic-curve key, from the X, Y and d of a CNG private key blob.
 */
using System;
using System.Security.Cryptography;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace pririvia
{
	internal static class wmcoa
	{
		/// <summary>
		/// Encodes X, Y and d (each as long as a coordinate of the named key's curve) as an
		/// ECPrivateKey with the curve and the public point.
		/// </summary>
		public static byte[] vfulv(byte[] key, string algorithmName)
		{
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}
			string name, curveOid;
			AsymmetricKeyAlgorithmId algorithm;
			int length, keySize, publicMagic;
			HashingAlgorithmId hashAlgorithm;
			if (!eodht.kbadu(algorithmName, out name, out algorithm, out curveOid, out length, out keySize, out publicMagic, out hashAlgorithm))
			{
				throw new CryptographicException("Unsupported key algorithm.");
			}
			if (key.Length != 3 * length)
			{
				throw new CryptographicException("Unexpected key blob.");
			}
			byte[] point = new byte[1 + 2 * length];
			point[0] = 4;
			Buffer.BlockCopy(key, 0, point, 1, 2 * length);
			byte[] d = new byte[length];
			Buffer.BlockCopy(key, 2 * length, d, 0, length);
			return DerWriter.xpitq(new EcPrivateKey(point, d, new ObjectIdentifier(curveOid)));
		}
	}
}
