/*
 * Makes the platform's own RSA, DSA, ECDsa and ECDiffieHellman objects for one algorithm name of
 * the names table: "rsa-2048", "dsa-1024", "ecdsa-sha2-nistp256", "ecdh-sha2-brainpoolp384r1" and
 * so on. Keys are generated, or imported from PKCS#8 and SubjectPublicKeyInfo data.
 */
using System;
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace Rebex.Security.Cryptography
{
	internal class PlatformKeyFactory
	{
		private const int DefaultRsaKeySize = 2048;

		private const int DefaultDsaKeySize = 1024;

		private readonly AsymmetricKeyAlgorithmId algorithm;

		private readonly int keySize;

		private readonly string curveOid;

		private PlatformKeyFactory(AsymmetricKeyAlgorithmId algorithm, int keySize, string curveOid)
		{
			this.algorithm = algorithm;
			this.keySize = keySize;
			this.curveOid = curveOid;
		}

		/// <summary>
		/// Returns the factory for the algorithm name, or null when the platform has none.
		/// </summary>
		public static PlatformKeyFactory CreateOrNull(string algorithm)
		{
			AsymmetricKeyAlgorithmId algorithmId;
			int keySize;
			if (!AsymmetricKeyAlgorithmNames.TryParse(algorithm, out algorithmId, out keySize))
			{
				return null;
			}

			switch (algorithmId)
			{
			case AsymmetricKeyAlgorithmId.RSA:
				return new PlatformKeyFactory(algorithmId, keySize, null);
			case AsymmetricKeyAlgorithmId.DSA:
				return new PlatformKeyFactory(algorithmId, keySize, null);
			case AsymmetricKeyAlgorithmId.ECDsa:
			case AsymmetricKeyAlgorithmId.ECDH:
				string curveOid = GetCurveOid(algorithm);
				if (curveOid == null)
				{
					return null;
				}
				return new PlatformKeyFactory(algorithmId, keySize, curveOid);
			default:
				return null;
			}
		}

		/// <summary>
		/// The OID of the curve a name such as "ecdh-sha2-nistp256" ends with, or null.
		/// </summary>
		internal static string GetCurveOid(string algorithm)
		{
			const string Infix = "-sha2-";
			int index = algorithm.IndexOf(Infix, StringComparison.Ordinal);
			if (index < 0)
			{
				return null;
			}

			string curve = algorithm.Substring(index + Infix.Length);
			switch (curve)
			{
			case "nistp256":
				return "1.2.840.10045.3.1.7";
			case "nistp384":
				return "1.3.132.0.34";
			case "nistp521":
				return "1.3.132.0.35";
			case "brainpoolp256r1":
				return "1.3.36.3.3.2.8.1.1.7";
			case "brainpoolp384r1":
				return "1.3.36.3.3.2.8.1.1.11";
			case "brainpoolp512r1":
				return "1.3.36.3.3.2.8.1.1.13";
			case "secp256k1":
			case "1.3.132.0.10":
				return "1.3.132.0.10";
			default:
				return null;
			}
		}

		/// <summary>
		/// Generates a new key.
		/// </summary>
		public AsymmetricAlgorithm GenerateKey()
		{
			switch (algorithm)
			{
			case AsymmetricKeyAlgorithmId.RSA:
				return RSA.Create(keySize != 0 ? keySize : DefaultRsaKeySize);
			case AsymmetricKeyAlgorithmId.DSA:
				return DSA.Create(keySize != 0 ? keySize : DefaultDsaKeySize);
			case AsymmetricKeyAlgorithmId.ECDsa:
				return ECDsa.Create(ECCurve.CreateFromValue(curveOid));
			default:
				return ECDiffieHellman.Create(ECCurve.CreateFromValue(curveOid));
			}
		}

		/// <summary>
		/// Imports a private key.
		/// </summary>
		public AsymmetricAlgorithm ImportPrivateKey(PrivateKeyInfo privateKeyInfo)
		{
			AsymmetricAlgorithm key = CreateEmpty();
			try
			{
				key.ImportPkcs8PrivateKey(privateKeyInfo.Encode(), out _);
				return key;
			}
			catch
			{
				key.Dispose();
				throw;
			}
		}

		/// <summary>
		/// Imports a public key.
		/// </summary>
		public AsymmetricAlgorithm ImportPublicKey(PublicKeyInfo publicKeyInfo)
		{
			AsymmetricAlgorithm key = CreateEmpty();
			try
			{
				key.ImportSubjectPublicKeyInfo(publicKeyInfo.Encode(), out _);
				return key;
			}
			catch
			{
				key.Dispose();
				throw;
			}
		}

		private AsymmetricAlgorithm CreateEmpty()
		{
			switch (algorithm)
			{
			case AsymmetricKeyAlgorithmId.RSA:
				return RSA.Create();
			case AsymmetricKeyAlgorithmId.DSA:
				return DSA.Create();
			case AsymmetricKeyAlgorithmId.ECDsa:
				return ECDsa.Create();
			default:
				return ECDiffieHellman.Create();
			}
		}
	}
}
