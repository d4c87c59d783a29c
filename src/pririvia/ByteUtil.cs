using System;
using System.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// Reads and writes integers in byte arrays (big-endian unless said otherwise) and handles
	/// unsigned big-endian numbers held as byte arrays.
	/// </summary>
	internal static class ByteUtil
	{
		public static void rclpj(byte[] buffer, int offset, ushort value)
		{
			HttpLib.Impl.BigIntegers.WriteUInt16BigEndian(buffer, offset, value);
		}

		public static void xcfps(byte[] buffer, int offset, int value)
		{
			xxhgi(buffer, offset, (uint)value);
		}

		public static void xxhgi(byte[] buffer, int offset, uint value)
		{
			HttpLib.Impl.BigIntegers.WriteUInt32BigEndian(buffer, offset, value);
		}

		public static uint gbwcb(byte[] buffer, int offset)
		{
			return HttpLib.Impl.BigIntegers.ReadUInt32BigEndian(buffer, offset);
		}

		public static void zmlxu(byte[] buffer, int offset, long value)
		{
			HttpLib.Impl.BigIntegers.WriteInt64BigEndian(buffer, offset, value);
		}

		public static long prixo(byte[] buffer, int offset)
		{
			return HttpLib.Impl.BigIntegers.ReadInt64BigEndian(buffer, offset);
		}

		/// <summary>
		/// Writes a 32-bit integer in little-endian order, as native Windows blob headers hold it.
		/// </summary>
		public static void tomtz(byte[] buffer, int offset, int value)
		{
			HttpLib.Impl.BigIntegers.WriteInt32LittleEndian(buffer, offset, value);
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
			return HttpLib.Impl.BigIntegers.PadLeft(data, length);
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
			return HttpLib.Impl.BigIntegers.AreEqual(a, b);
		}

		/// <summary>
		/// Compares two byte sequences in time that does not depend on where they differ.
		/// </summary>
		public static bool fxoyp(ArraySlice<byte> a, ArraySlice<byte> b)
		{
			return CryptographicOperations.FixedTimeEquals(new ReadOnlySpan<byte>(a.Array, a.Offset, a.Count), new ReadOnlySpan<byte>(b.Array, b.Offset, b.Count));
		}

		public static byte[] dhset(byte[] first, byte[] second)
		{
			return HttpLib.Impl.BigIntegers.Combine(first, second);
		}
	}
}
