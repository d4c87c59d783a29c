/*
 * One parameter of a CNG key derivation: its buffer type and its bytes. Strings are held as
 * null-terminated UTF-16 and integers as four little-endian bytes, as CNG reads them.
 */
using System;
using System.Text;

namespace pririvia
{
	internal struct ahvtg
	{
		private readonly BCryptNative.KdfBufferType type;

		private readonly byte[] data;

		public ahvtg(BCryptNative.KdfBufferType type, byte[] data)
		{
			this.type = type;
			this.data = data ?? new byte[0];
		}

		public ahvtg(BCryptNative.KdfBufferType type, string value)
			: this(type, Encoding.Unicode.GetBytes(value + "\0"))
		{
		}

		public ahvtg(BCryptNative.KdfBufferType type, object value)
			: this(type, ToBytes(value))
		{
		}

		public BCryptNative.KdfBufferType Type
		{
			get { return type; }
		}

		public byte[] Data
		{
			get { return data; }
		}

		private static byte[] ToBytes(object value)
		{
			if (value is byte[])
			{
				return (byte[])value;
			}
			if (value is string)
			{
				return Encoding.Unicode.GetBytes((string)value + "\0");
			}
			return BitConverter.GetBytes(Convert.ToInt32(value));
		}
	}
}
