using System;
using System.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// Reads and writes integers in byte arrays (big-endian unless said otherwise) and handles
	/// unsigned big-endian numbers held as byte arrays.
	/// </summary>
	internal static class ahynv
	{
		public static void rclpj(byte[] buffer, int offset, ushort value)
		{
			buffer[offset] = (byte)(value >> 8);
			buffer[offset + 1] = (byte)value;
		}

		public static void xcfps(byte[] buffer, int offset, int value)
		{
			xxhgi(buffer, offset, (uint)value);
		}

		public static void xxhgi(byte[] buffer, int offset, uint value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		public static uint gbwcb(byte[] buffer, int offset)
		{
			return (uint)(buffer[offset] << 24 | buffer[offset + 1] << 16 | buffer[offset + 2] << 8 | buffer[offset + 3]);
		}

		public static void zmlxu(byte[] buffer, int offset, long value)
		{
			xxhgi(buffer, offset, (uint)(value >> 32));
			xxhgi(buffer, offset + 4, (uint)value);
		}

		public static long prixo(byte[] buffer, int offset)
		{
			return (long)gbwcb(buffer, offset) << 32 | gbwcb(buffer, offset + 4);
		}

		/// <summary>
		/// Writes a 32-bit integer in little-endian order, as native Windows blob headers hold it.
		/// </summary>
		public static void tomtz(byte[] buffer, int offset, int value)
		{
			buffer[offset] = (byte)value;
			buffer[offset + 1] = (byte)(value >> 8);
			buffer[offset + 2] = (byte)(value >> 16);
			buffer[offset + 3] = (byte)(value >> 24);
		}

		/// <summary>
		/// Returns the number of bytes of an unsigned big-endian number without its leading zeros.
		/// </summary>
		public static int pbzgo(byte[] data)
		{
			int index = 0;
			while (index < data.Length && data[index] == 0)
			{
				index++;
			}
			return data.Length - index;
		}

		/// <summary>
		/// Returns the number without its leading zero bytes (the same array when it has none).
		/// </summary>
		public static byte[] glgah(byte[] data)
		{
			int length = pbzgo(data);
			if (length == data.Length)
				return data;

			byte[] result = new byte[length];
			Array.Copy(data, data.Length - length, result, 0, length);
			return result;
		}

		/// <summary>
		/// Pads the number with leading zero bytes to <paramref name="length"/> bytes (the same array
		/// when it is not shorter).
		/// </summary>
		public static byte[] pcdvb(byte[] data, int length)
		{
			if (data.Length >= length)
				return data;

			byte[] result = new byte[length];
			Array.Copy(data, 0, result, length - data.Length, data.Length);
			return result;
		}

		/// <summary>
		/// Turns an unsigned big-endian number into the body of an SSH mpint: no leading zeros, and
		/// one zero byte in front when the top bit is set, so the value stays positive.
		/// </summary>
		public static byte[] jevlu(byte[] data)
		{
			byte[] value = glgah(data);
			if (value.Length == 0 || (value[0] & 0x80) == 0)
				return value;

			byte[] result = new byte[value.Length + 1];
			Array.Copy(value, 0, result, 1, value.Length);
			return result;
		}

		public static bool hjjqi(byte[] a, byte[] b)
		{
			if (a == null || b == null)
				return a == b;

			return a.AsSpan().SequenceEqual(b);
		}

		/// <summary>
		/// Compares two byte sequences in time that does not depend on where they differ.
		/// </summary>
		public static bool fxoyp(tzply<byte> a, tzply<byte> b)
		{
			return CryptographicOperations.FixedTimeEquals(new ReadOnlySpan<byte>(a.cdgnk, a.mszdr, a.bclaz), new ReadOnlySpan<byte>(b.cdgnk, b.mszdr, b.bclaz));
		}

		public static byte[] dhset(byte[] first, byte[] second)
		{
			byte[] result = new byte[first.Length + second.Length];
			Array.Copy(first, 0, result, 0, first.Length);
			Array.Copy(second, 0, result, first.Length, second.Length);
			return result;
		}
	}
}
