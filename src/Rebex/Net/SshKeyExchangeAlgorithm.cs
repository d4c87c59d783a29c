using System;

namespace Rebex.Net
{
	/// <summary>
	/// SSH key exchange algorithm families.
	/// </summary>
	[Flags]
	public enum SshKeyExchangeAlgorithm
	{
		None = 0,
		MLKem768 = 1,
		MLKem1024 = 2,
		DiffieHellmanGroup1SHA1 = 4,
		DiffieHellmanGroup14SHA1 = 8,
		DiffieHellmanGroupExchangeSHA1 = 16,
		DiffieHellmanGroupExchangeSHA256 = 32,
		EllipticCurveDiffieHellmanNistP256 = 64,
		EllipticCurveDiffieHellmanNistP384 = 128,
		EllipticCurveDiffieHellmanNistP521 = 256,
		Curve25519 = 512,
		DiffieHellmanGroup14SHA256 = 1024,
		DiffieHellmanGroup15SHA512 = 2048,
		DiffieHellmanGroup16SHA512 = 4096,
		DiffieHellmanGroup17SHA512 = 8192,
		DiffieHellmanGroup18SHA512 = 16384,
		EllipticCurveDiffieHellmanSecp256k1 = 32768
	}
}
