/*
 * Finite-field Diffie-Hellman computed with big-integer modular powers. A missing private value
 * is made when the group is imported; a missing public value is computed from it. The other
 * party's value must lie between 1 and P - 1 (both excluded).
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using Num = System.Numerics.BigInteger;

namespace Rebex.Security.Cryptography
{
	internal class DiffieHellmanManaged : DiffieHellman
	{
		private const int MaximumModulusLength = 8192;

		private byte[] p;

		private byte[] g;

		private byte[] x;

		private byte[] y;

		/// <summary>
		/// The longest modulus in bits this class takes.
		/// </summary>
		public static int fxxca()
		{
			return MaximumModulusLength;
		}

		public override string AlgorithmName
		{
			get { return "dh-" + KeySize.ToString(CultureInfo.InvariantCulture); }
		}

		public override int KeySize
		{
			get
			{
				EnsureKey();
				return (int)ToNumber(p).GetBitLength();
			}
		}

		public override void ImportParameters(DiffieHellmanParameters parameters)
		{
			if (parameters.P == null || parameters.G == null)
			{
				throw new CryptographicException("Missing group parameters.");
			}
			Num prime = ToNumber(parameters.P);
			int modulusLength = (int)prime.GetBitLength();
			if (modulusLength > MaximumModulusLength)
			{
				throw new CryptographicException("Diffie-Hellman key is too long (" + modulusLength + " bits).");
			}
			byte[] privateValue = parameters.X ?? pvavb(modulusLength);
			byte[] publicValue = parameters.Y;
			if (publicValue == null)
			{
				publicValue = ToBytes(Num.ModPow(ToNumber(parameters.G), ToNumber(privateValue), prime));
			}
			p = ToBytes(prime);
			g = ToBytes(ToNumber(parameters.G));
			x = privateValue;
			y = publicValue;
		}

		public override DiffieHellmanParameters ExportParameters(bool includePrivateParameters)
		{
			EnsureKey();
			DiffieHellmanParameters parameters = new DiffieHellmanParameters();
			parameters.P = (byte[])p.Clone();
			parameters.G = (byte[])g.Clone();
			parameters.Y = (byte[])y.Clone();
			if (includePrivateParameters)
			{
				parameters.X = (byte[])x.Clone();
			}
			return parameters;
		}

		/// <summary>
		/// Takes the well-known group of that length, as finding a new safe prime would take too
		/// long; lengths without such a group are refused.
		/// </summary>
		public override void lckbz(int modulusLength)
		{
			ImportParameters(GetOakleyGroupParameters(modulusLength));
		}

		public override byte[] CreateKeyExchange()
		{
			EnsureKey();
			return (byte[])y.Clone();
		}

		public override byte[] DecryptKeyExchange(byte[] otherPublicValue)
		{
			EnsureKey();
			Num prime = ToNumber(p);
			Num other = ToNumber(otherPublicValue);
			if (other <= Num.One || other >= prime - Num.One)
			{
				throw new CryptographicException("Public key is invalid.");
			}
			return ToBytes(Num.ModPow(other, ToNumber(x), prime));
		}

		protected override void Dispose(bool disposing)
		{
			if (x != null)
			{
				Array.Clear(x, 0, x.Length);
				x = null;
			}
			base.Dispose(disposing);
		}

		private void EnsureKey()
		{
			if (p == null)
			{
				throw new CryptographicException("Key not present.");
			}
		}

		private static Num ToNumber(byte[] value)
		{
			return new Num(value, true, true);
		}

		private static byte[] ToBytes(Num value)
		{
			return value.ToByteArray(true, true);
		}
	}
}
