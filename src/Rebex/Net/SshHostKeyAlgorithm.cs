using System;

namespace Rebex.Net
{
	/// <summary>
	/// SSH host key and public key algorithms.
	/// </summary>
	[Flags]
	public enum SshHostKeyAlgorithm
	{
		None = 0,
		RSA = 1,
		DSS = 2,
		ECDsaNistP256 = 4,
		ECDsaNistP384 = 8,
		ECDsaNistP521 = 16,
		ED25519 = 32,
		Certificate = 64,
		ECDsaSecp256k1 = 128,
		MLDsa44 = 256,
		MLDsa65 = 512,
		MLDsa87 = 1024,
		Any = RSA | DSS | ECDsaNistP256 | ECDsaNistP384 | ECDsaNistP521 | ED25519 | Certificate | ECDsaSecp256k1 | MLDsa44 | MLDsa65 | MLDsa87
	}
}
