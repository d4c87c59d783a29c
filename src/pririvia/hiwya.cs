/*
 * The static factory parses an algorithm name into algorithm and key size and returns an instance
 * only when both qualify, otherwise null; the instance then hands checked public-key info to
 * njgja.ozwop.
 */
using System;
using Rebex.Security.Cryptography;

#nullable disable

namespace pririvia
{
	[tjodl("windows")]
	internal class hiwya : IAsymmetricKeyAlgorithmAdapterInternal
	{
		private hiwya()
		{
		}

		public static IAsymmetricKeyAlgorithmAdapterInternal mozzj(string algorithmName)
		{
			if (!AsymmetricKeyAlgorithmNames.TryParse(algorithmName, out AsymmetricKeyAlgorithmId algorithm, out int keySize))
			{
				return null;
			}
			if ((algorithm != AsymmetricKeyAlgorithmId.RSA))
			{
				return null;
			}
			// keySize & 0x3F is zero only for multiples of 64, so 1088 passes while 1000
			// (remainder 40) is refused.
			if ((((keySize & 0x3F) != 0) || (keySize < 512) || (keySize > 4096)))
			{
				return null;
			}
			return new hiwya();
		}

		public IAsymmetricKeyInternal FromPublicKeyInfo(Rebex.Security.Cryptography.Pkcs.PublicKeyInfo publicKey)
		{
			if (publicKey == null)
			{
				throw new System.ArgumentNullException(nameof(publicKey));
			}
			if ((publicKey.KeyAlgorithm.uuhxz() != AsymmetricKeyAlgorithmId.RSA))
			{
				throw new System.Security.Cryptography.CryptographicException("Unsupported key algorithm.");
			}
			return njgja.ozwop(publicKey);
		}

		public IAsymmetricKeyInternal CreateKey()
		{
			throw new System.Security.Cryptography.CryptographicException("Only public keys are supported.");
		}

		public IAsymmetricKeyInternal FromPrivateKeyInfo(Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo privateKey)
		{
			throw new System.Security.Cryptography.CryptographicException("Only public keys are supported.");
		}
	}
}
