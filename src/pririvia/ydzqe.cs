/*
 * Makes ML-KEM key encapsulation objects for the ML-KEM-512, ML-KEM-768 and ML-KEM-1024 algorithm
 * OIDs: a new key pair, or the encapsulating side of another party's encapsulation key.
 */
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace pririvia
{
	internal static class ydzqe
	{
		/// <summary>
		/// Generates a new key pair.
		/// </summary>
		public static gceld npkws(string algorithm)
		{
			MLKemParameters parameters = GetParameters(algorithm);
			MLKemKeyPairGenerator generator = new MLKemKeyPairGenerator();
			generator.Init(new MLKemKeyGenerationParameters(new SecureRandom(), parameters));
			var keyPair = generator.GenerateKeyPair();
			return new gceld(parameters, (MLKemPrivateKeyParameters)keyPair.Private, (MLKemPublicKeyParameters)keyPair.Public);
		}

		/// <summary>
		/// Takes the other party's encapsulation key.
		/// </summary>
		public static gceld bnscl(string algorithm, byte[] publicKey)
		{
			MLKemParameters parameters = GetParameters(algorithm);
			if (publicKey == null || publicKey.Length != qqqlc(algorithm))
			{
				throw new CryptographicException("Invalid ML-KEM public key.");
			}
			return new gceld(parameters, null, MLKemPublicKeyParameters.FromEncoding(parameters, publicKey));
		}

		/// <summary>
		/// Gets the length of the encapsulation key in bytes.
		/// </summary>
		public static int qqqlc(string algorithm)
		{
			MLKemParameters parameters = GetParameters(algorithm);
			if (parameters == MLKemParameters.ml_kem_512)
			{
				return 800;
			}
			if (parameters == MLKemParameters.ml_kem_768)
			{
				return 1184;
			}
			return 1568;
		}

		private static MLKemParameters GetParameters(string algorithm)
		{
			switch (algorithm)
			{
			case "2.16.840.1.101.3.4.4.1":
				return MLKemParameters.ml_kem_512;
			case "2.16.840.1.101.3.4.4.2":
				return MLKemParameters.ml_kem_768;
			case "2.16.840.1.101.3.4.4.3":
				return MLKemParameters.ml_kem_1024;
			default:
				throw new CryptographicException("Unsupported ML-KEM algorithm '" + algorithm + "'.");
			}
		}
	}
}
