/*
 * Base of the finite-field Diffie-Hellman key exchange objects. A key holds the group (P, G), a
 * private value X and the public value Y = G^X mod P, all as big-endian unsigned bytes. The
 * static members give the well-known Oakley groups and fresh private values.
 */
using System;
using System.Security.Cryptography;
using pririvia;

namespace Rebex.Security.Cryptography
{
	internal abstract class DiffieHellman : AsymmetricAlgorithm, IAsymmetricKeyInternal
	{
		private const string OakleyGroup2Hex =
			"FFFFFFFFFFFFFFFFC90FDAA22168C234C4C6628B80DC1CD129024E088A67CC74020BBEA63B139B22514A08798E3404DD" +
			"EF9519B3CD3A431B302B0A6DF25F14374FE1356D6D51C245E485B576625E7EC6F44C42E9A637ED6B0BFF5CB6F406B7ED" +
			"EE386BFB5A899FA5AE9F24117C4B1FE649286651ECE65381FFFFFFFFFFFFFFFF";

		public abstract string AlgorithmName { get; }

		public AsymmetricKeyAlgorithmId AlgorithmId
		{
			get { return AsymmetricKeyAlgorithmId.DiffieHellman; }
		}

		/// <summary>
		/// Imports the group and, when given, the private and public values.
		/// </summary>
		public abstract void ImportParameters(DiffieHellmanParameters parameters);

		/// <summary>
		/// Exports the group and the public value, and the private value too when asked.
		/// </summary>
		public abstract DiffieHellmanParameters ExportParameters(bool includePrivateParameters);

		/// <summary>
		/// Sets up a new group of the given modulus length in bits, with a new key.
		/// </summary>
		public abstract void lckbz(int modulusLength);

		/// <summary>
		/// Gets the public value to send to the other party.
		/// </summary>
		public abstract byte[] CreateKeyExchange();

		/// <summary>
		/// Computes the secret agreed with the other party's public value.
		/// </summary>
		public abstract byte[] DecryptKeyExchange(byte[] otherPublicValue);

		/// <summary>
		/// The 1024-bit prime of the Oakley group 2 (RFC 2409).
		/// </summary>
		public static byte[] GetOakleyGroup2()
		{
			return Convert.FromHexString(OakleyGroup2Hex);
		}

		/// <summary>
		/// The generator of the Oakley groups.
		/// </summary>
		public static byte[] GetOakleyGenerator()
		{
			return hpchp.zpfif;
		}

		/// <summary>
		/// The Oakley (RFC 2409 and RFC 3526) group with the given modulus length in bits.
		/// </summary>
		public static DiffieHellmanParameters GetOakleyGroupParameters(int modulusLength)
		{
			DiffieHellmanParameters parameters = new DiffieHellmanParameters();
			switch (modulusLength)
			{
			case 1024:
				parameters.P = GetOakleyGroup2();
				break;
			case 1536:
				parameters.P = hpchp.gcznv;
				break;
			case 2048:
				parameters.P = hpchp.pcmyk;
				break;
			case 3072:
				parameters.P = hpchp.ansmk;
				break;
			case 4096:
				parameters.P = hpchp.pijkg;
				break;
			case 6144:
				parameters.P = hpchp.flkzv;
				break;
			case 8192:
				parameters.P = hpchp.slyvs;
				break;
			default:
				throw new CryptographicException("No Oakley group has a " + modulusLength + "-bit modulus.");
			}
			parameters.G = GetOakleyGenerator();
			return parameters;
		}

		/// <summary>
		/// A new random private value for a modulus of the given length in bits: one bit shorter
		/// than the modulus, with the top bit of that length set.
		/// </summary>
		public static byte[] pvavb(int modulusLength)
		{
			int bits = modulusLength - 1;
			byte[] x = CryptoHelper.GetRandomBytes((bits + 7) / 8);
			int topBits = bits % 8;
			if (topBits != 0)
			{
				x[0] &= (byte)((1 << topBits) - 1);
				x[0] |= (byte)(1 << (topBits - 1));
			}
			else
			{
				x[0] |= 0x80;
			}
			return x;
		}
	}
}
