using System;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Arbitrary-precision integer for the Ed25519, DSA and Diffie-Hellman code, kept over
	/// <see cref="System.Numerics.BigInteger"/>. Byte arrays are unsigned magnitudes: big-endian
	/// for <see cref="ToByteArray"/> and <see cref="iqxta"/>, little-endian for <see cref="FromByteArray"/>.
	/// </summary>
	internal struct BigInteger
	{
		private readonly System.Numerics.BigInteger value;

		private BigInteger(System.Numerics.BigInteger value)
		{
			this.value = value;
		}

		public static BigInteger Zero
		{
			get { return new BigInteger(System.Numerics.BigInteger.Zero); }
		}

		public static BigInteger One
		{
			get { return new BigInteger(System.Numerics.BigInteger.One); }
		}

		public static BigInteger Two
		{
			get { return new BigInteger(2); }
		}

		public bool IsEven
		{
			get { return this.value.IsEven; }
		}

		/// <summary>
		/// Reads <paramref name="count"/> bytes of a little-endian magnitude with the given sign
		/// (1 positive, -1 negative, 0 zero).
		/// </summary>
		public static BigInteger FromByteArray(byte[] buffer, int offset, int count, int sign)
		{
			var magnitude = new System.Numerics.BigInteger(new ReadOnlySpan<byte>(buffer, offset, count), isUnsigned: true, isBigEndian: false);
			return new BigInteger(magnitude * Math.Sign(sign));
		}

		/// <summary>
		/// Reads an unsigned big-endian magnitude.
		/// </summary>
		public static BigInteger iqxta(byte[] data)
		{
			return new BigInteger(new System.Numerics.BigInteger(data, isUnsigned: true, isBigEndian: true));
		}

		/// <summary>
		/// Returns the value as big-endian bytes: with <paramref name="signed"/> false the magnitude
		/// alone, without a sign byte; with true the two's complement form.
		/// </summary>
		public byte[] ToByteArray(bool signed)
		{
			if (signed)
				return this.value.ToByteArray(isUnsigned: false, isBigEndian: true);

			return System.Numerics.BigInteger.Abs(this.value).ToByteArray(isUnsigned: true, isBigEndian: true);
		}

		public BigInteger ModPow(BigInteger exponent, BigInteger modulus)
		{
			return new BigInteger(System.Numerics.BigInteger.ModPow(this.value, exponent.value, modulus.value)).Mod(modulus);
		}

		/// <summary>
		/// Returns the remainder in [0, modulus), also for a negative value.
		/// </summary>
		public BigInteger Mod(BigInteger modulus)
		{
			var remainder = System.Numerics.BigInteger.Remainder(this.value, modulus.value);
			if (remainder.Sign < 0)
				remainder += System.Numerics.BigInteger.Abs(modulus.value);
			return new BigInteger(remainder);
		}

		public BigInteger Negate()
		{
			return new BigInteger(-this.value);
		}

		public static void DivRem(BigInteger dividend, BigInteger divisor, out BigInteger quotient, out BigInteger remainder)
		{
			System.Numerics.BigInteger rest;
			quotient = new BigInteger(System.Numerics.BigInteger.DivRem(dividend.value, divisor.value, out rest));
			remainder = new BigInteger(rest);
		}

		public static implicit operator BigInteger(int value)
		{
			return new BigInteger(value);
		}

		public static BigInteger operator +(BigInteger left, BigInteger right)
		{
			return new BigInteger(left.value + right.value);
		}

		public static BigInteger operator -(BigInteger left, BigInteger right)
		{
			return new BigInteger(left.value - right.value);
		}

		public static BigInteger operator *(BigInteger left, BigInteger right)
		{
			return new BigInteger(left.value * right.value);
		}

		public static BigInteger operator /(BigInteger left, BigInteger right)
		{
			return new BigInteger(left.value / right.value);
		}

		public static BigInteger operator >>(BigInteger value, int shift)
		{
			return new BigInteger(value.value >> shift);
		}

		public static bool operator ==(BigInteger left, BigInteger right)
		{
			return left.value == right.value;
		}

		public static bool operator !=(BigInteger left, BigInteger right)
		{
			return left.value != right.value;
		}

		public static bool operator <(BigInteger left, BigInteger right)
		{
			return left.value < right.value;
		}

		public static bool operator >(BigInteger left, BigInteger right)
		{
			return left.value > right.value;
		}

		public static bool operator <=(BigInteger left, BigInteger right)
		{
			return left.value <= right.value;
		}

		public static bool operator >=(BigInteger left, BigInteger right)
		{
			return left.value >= right.value;
		}

		public override bool Equals(object obj)
		{
			return obj is BigInteger && this.value == ((BigInteger)obj).value;
		}

		public override int GetHashCode()
		{
			return this.value.GetHashCode();
		}

		/// <summary>
		/// Hexadecimal digits in upper case, without leading zeros, after a minus sign for a
		/// negative value.
		/// </summary>
		public override string ToString()
		{
			if (this.value.Sign < 0)
				return "-" + new BigInteger(-this.value).ToString();

			return Convert.ToHexString(ToByteArray(false)).TrimStart('0').PadLeft(1, '0');
		}
	}
}
