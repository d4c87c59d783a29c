using Rebex.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// A key that signs and verifies whole messages rather than their hashes.
	/// </summary>
	internal interface lfgif
	{
		byte[] vykhh(byte[] data, SignatureParameters parameters);

		bool tzrdt(byte[] data, byte[] signature, SignatureParameters parameters);
	}
}
