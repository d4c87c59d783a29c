/*
 * The Diffie-Hellman key exchange of the CryptoAPI provider. CryptoAPI never hands out the bytes
 * of an agreed secret, so the provider cannot serve this key exchange on this runtime (vmdic says
 * it is not usable): ffhcy takes no modulus length, and making an instance throws.
 */
using System;
using pririvia;

namespace Rebex.Security.Cryptography
{
	internal sealed class DiffieHellmanCryptoServiceProvider : DiffieHellman
	{
		public DiffieHellmanCryptoServiceProvider()
		{
			throw new PlatformNotSupportedException("The CryptoAPI Diffie-Hellman provider is not available.");
		}

		public DiffieHellmanCryptoServiceProvider(int modulusLength)
			: this()
		{
		}

		/// <summary>
		/// Tells whether the provider makes keys with the modulus length.
		/// </summary>
		public static bool ffhcy(int modulusLength)
		{
			return vmdic.vhkmo() && modulusLength <= vmdic.uidzp();
		}

		public override string AlgorithmName
		{
			get { throw new PlatformNotSupportedException(); }
		}

		public override void ImportParameters(DiffieHellmanParameters parameters)
		{
			throw new PlatformNotSupportedException();
		}

		public override DiffieHellmanParameters ExportParameters(bool includePrivateParameters)
		{
			throw new PlatformNotSupportedException();
		}

		public override void lckbz(int modulusLength)
		{
			throw new PlatformNotSupportedException();
		}

		public override byte[] CreateKeyExchange()
		{
			throw new PlatformNotSupportedException();
		}

		public override byte[] DecryptKeyExchange(byte[] otherPublicValue)
		{
			throw new PlatformNotSupportedException();
		}
	}
}
