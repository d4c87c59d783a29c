/*
 * Wraps a platform key factory as an asymmetric key adapter, or falls back to the managed RSA
 * adapter when the platform has no factory for the name. In FIPS-only mode it returns null without
 * trying either. Private imports and generated keys pass the same key object as both
 * PlatformAsymmetricKey arguments, while public imports pass null as the second.
 */
using Rebex.Security.Cryptography.Pkcs;
using pririvia;

namespace Rebex.Security.Cryptography
{
	internal class PlatformAsymmetricKeyAlgorithmAdapter : IAsymmetricKeyAlgorithmAdapterInternal
	{
		private readonly PlatformKeyFactory keyFactory;

		private PlatformAsymmetricKeyAlgorithmAdapter(PlatformKeyFactory keyFactory)
		{
			this.keyFactory = keyFactory;
		}

		public static IAsymmetricKeyAlgorithmAdapterInternal CreateOrNull(string algorithm)
		{
			if (CryptoHelper.UseFipsAlgorithmsOnly)
				return null;

			var keyFactory = PlatformKeyFactory.CreateOrNull(algorithm);
			if (keyFactory == null)
				return RSAManaged.CreateAdapterOrNull(algorithm);

			return new PlatformAsymmetricKeyAlgorithmAdapter(keyFactory);
		}

		IAsymmetricKeyInternal IAsymmetricKeyAlgorithmAdapterInternal.FromPrivateKeyInfo(PrivateKeyInfo privateKeyInfo)
		{
			var key = keyFactory.ImportPrivateKey(privateKeyInfo);
			return new PlatformAsymmetricKey(key, key);
		}

		IAsymmetricKeyInternal IAsymmetricKeyAlgorithmAdapterInternal.FromPublicKeyInfo(PublicKeyInfo publicKeyInfo)
		{
			return new PlatformAsymmetricKey(keyFactory.ImportPublicKey(publicKeyInfo), null);
		}

		IAsymmetricKeyInternal IAsymmetricKeyAlgorithmAdapterInternal.CreateKey()
		{
			var key = keyFactory.GenerateKey();
			return new PlatformAsymmetricKey(key, key);
		}
	}
}
