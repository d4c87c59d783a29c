/*
 * The other providers a key can be moved to: a more capable one for the operations the key's own
 * provider lacks, a legacy one for the PKCS#1 v1.5 signature over a bare MD5+SHA-1 hash, and a
 * platform Diffie-Hellman object. Here the platform's own keys are the more capable provider and
 * the managed RSA the legacy one; there is no platform Diffie-Hellman object, so rndtt gives null.
 */
using Rebex.Security.Cryptography;

namespace pririvia
{
	internal static class imujt
	{
		public static IAsymmetricKeyAlgorithmAdapterInternal pbhdq(string algorithm)
		{
			return PlatformAsymmetricKeyAlgorithmAdapter.CreateOrNull(algorithm);
		}

		public static IAsymmetricKeyAlgorithmAdapterInternal euszw(string algorithm)
		{
			return RSAManaged.CreateAdapterOrNull(algorithm);
		}

		public static DiffieHellman rndtt()
		{
			return null;
		}
	}
}
