/*
 * Extension helpers for the BigInteger type used by the Ed25519 code: an integer power for setting
 * up constants, parity, writing a value into a byte buffer, decimal parsing, and string formatting
 * for display.
 */
using System;
using System.Text;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Internal helper calculations for Ed25519 algorithm.
	/// </summary>
	internal static class BigIntegerInternal
	{
		/// <summary>
		/// Multiplies the base once per unit of exponent, so cost grows linearly with it, e.g. 255
		/// multiplications for 2^255. A zero base returns zero before the exponent is checked, so
		/// 0^0 gives zero.
		/// </summary>
		public static BigInteger Pow(this BigInteger basis, BigInteger exponent)
		{
			if (basis == 0)
			{
				return BigInteger.Zero;
			}
			if (exponent == 0)
			{
				return BigInteger.One;
			}

			BigInteger result = BigInteger.One;

			while (true)
			{
				result *= basis;
				if (exponent == BigInteger.One)
					return result;
				exponent -= BigInteger.One;
			}
		}

		public static bool IsOdd(this BigInteger x)
		{
			return !x.IsEven;
		}

		#region ToLittleEndianBuffer

		public static void WriteToArray(this BigInteger value, byte[] buffer)
		{
			WriteToArray(value, buffer, 0);
		}

		public static void WriteToArray(this BigInteger value, byte[] buffer, int bufferOffset)
		{
			// Copies the bytes of ToByteArray(false) in reverse order, starting at bufferOffset.
			// The buffer must have room, and bytes past the value are left untouched, so a freshly
			// allocated buffer ends up zero-padded.
			var unsigned_value = value.ToByteArray(false);

			int unsigned_value_index = unsigned_value.Length - 1;
			int buffer_index = bufferOffset;

			while (unsigned_value_index >= 0)
			{
				buffer[buffer_index++] = unsigned_value[unsigned_value_index--];
			}
		}
		#endregion

		public static BigInteger ParseToBigInteger(string numberString)
		{
			BigInteger result = BigInteger.Zero;

			foreach (char c in numberString)
			{
				if (c < '0' || c > '9')
				{
					throw new FormatException("Not a base10 number.");
				}
				// Accumulates digits left to right: "123" gives (1·10 + 2)·10 + 3. A sign, space
				// or any other character throws.
				result = result * 10 + (c - '0');
			}

			return result;
		}

		public static string ToFormattedString(this BigInteger value, string formatSpecifier)
		{
			switch (formatSpecifier)
			{
				// x and X only change the letter case of ToString(); d and D build a decimal
				// string by repeated division.
				case "x": return value.ToString().ToLower();
				case "X": return value.ToString().ToUpper();
				case "d": case "D": return ToDecimalString(value);
				default: return value.ToString();
			}
		}

		private static string ToDecimalString(this BigInteger value)
		{
			if (value == 0)
			{
				return "0";
			}

			StringBuilder result = new StringBuilder();

			bool isNegative = value < BigInteger.Zero;
			if (isNegative)
			{
				value = value.Negate();
			}

			// Each DivRem by 10 yields the lowest digit, which is prepended: 123 gives 3, then 2,
			// then 1, producing "123".
			while (value > BigInteger.Zero)
			{
				BigInteger remainder;
				BigInteger.DivRem(value, 10, out value, out remainder);
				result.Insert(0, remainder.ToString());
			}

			if (isNegative)
			{
				result.Insert(0, "-");
			}

			return result.ToString();
		}
	}
}
