/*
 * Reads and writes the SSH data types of RFC 4251 in big-endian order: bytes, booleans, 32-bit
 * integers, binary strings with a 32-bit length prefix, UTF-8 strings, comma-separated name lists
 * and multiple-precision integers. A buffer built over received bytes is read from the front; an
 * empty one grows as it is written and ToArray returns what was written. A read past the end of
 * the data throws ReaderException, which the message parsers turn into an SshException.
 */
using System;
using System.Text;

namespace Rebex.Net.Protocol
{
	internal class PacketBuffer
	{
		private byte[] buffer;

		private int position;

		private int length;

		public PacketBuffer()
		{
			this.buffer = new byte[256];
		}

		public PacketBuffer(byte[] data)
		{
			this.buffer = data;
			this.length = data.Length;
		}

		public byte[] ToArray()
		{
			byte[] result = new byte[this.length];
			Buffer.BlockCopy(this.buffer, 0, result, 0, this.length);
			return result;
		}

		private void Reserve(int count)
		{
			if (this.length + count <= this.buffer.Length)
			{
				return;
			}
			byte[] larger = new byte[Math.Max(this.buffer.Length * 2, this.length + count)];
			Buffer.BlockCopy(this.buffer, 0, larger, 0, this.length);
			this.buffer = larger;
		}

		private void Need(int count)
		{
			if (count < 0 || this.length - this.position < count)
			{
				throw new ReaderException("Not enough data.");
			}
		}

		public void WriteByte(byte value)
		{
			this.Reserve(1);
			this.buffer[this.length++] = value;
		}

		public void WriteBoolean(bool value)
		{
			this.WriteByte((byte)(value ? 1 : 0));
		}

		public void WriteInt32(int value)
		{
			this.Reserve(4);
			this.buffer[this.length] = (byte)(value >> 24);
			this.buffer[this.length + 1] = (byte)(value >> 16);
			this.buffer[this.length + 2] = (byte)(value >> 8);
			this.buffer[this.length + 3] = (byte)value;
			this.length += 4;
		}

		/// <summary>
		/// Writes the bytes with no length prefix.
		/// </summary>
		public void WriteRawBytes(byte[] data, int offset, int count)
		{
			this.Reserve(count);
			Buffer.BlockCopy(data, offset, this.buffer, this.length, count);
			this.length += count;
		}

		public void WriteSsh2BinaryString(byte[] data)
		{
			this.WriteInt32(data.Length);
			this.WriteRawBytes(data, 0, data.Length);
		}

		public void WriteSsh2String(string value)
		{
			this.WriteSsh2BinaryString(Encoding.UTF8.GetBytes(value));
		}

		public void WriteNameList(string[] names)
		{
			this.WriteSsh2String(string.Join(",", names));
		}

		/// <summary>
		/// Writes an unsigned big-endian value as an mpint: redundant leading zeros are dropped and
		/// a zero byte is put in front when the top bit is set, so the value never reads as
		/// negative. Zero is written with a zero length.
		/// </summary>
		public void WriteMpInt(byte[] value)
		{
			int start = 0;
			while (start < value.Length && value[start] == 0)
			{
				start++;
			}
			int count = value.Length - start;
			if (count > 0 && value[start] >= 128)
			{
				this.WriteInt32(count + 1);
				this.WriteByte(0);
			}
			else
			{
				this.WriteInt32(count);
			}
			this.WriteRawBytes(value, start, count);
		}

		public byte ReadByte()
		{
			this.Need(1);
			return this.buffer[this.position++];
		}

		public bool ReadBoolean()
		{
			return this.ReadByte() != 0;
		}

		public int ReadInt32()
		{
			this.Need(4);
			int value = this.buffer[this.position] << 24 | this.buffer[this.position + 1] << 16 | this.buffer[this.position + 2] << 8 | this.buffer[this.position + 3];
			this.position += 4;
			return value;
		}

		/// <summary>
		/// Reads the reserved 32-bit field that ends a KEXINIT message and drops it.
		/// </summary>
		public void ReadReserved()
		{
			this.ReadInt32();
		}

		public byte[] ReadBytes(int count)
		{
			this.Need(count);
			byte[] result = new byte[count];
			Buffer.BlockCopy(this.buffer, this.position, result, 0, count);
			this.position += count;
			return result;
		}

		/// <summary>
		/// A length that does not fit in the bytes left (or reads as negative) throws
		/// ReaderException before anything is copied.
		/// </summary>
		public byte[] ReadSsh2BinaryString()
		{
			int count = this.ReadInt32();
			return this.ReadBytes(count);
		}

		public string ReadSsh2String()
		{
			byte[] data = this.ReadSsh2BinaryString();
			try
			{
				return new UTF8Encoding(false, true).GetString(data);
			}
			catch (DecoderFallbackException)
			{
				throw new ReaderException("Invalid string.");
			}
		}

		/// <summary>
		/// An empty list reads as an empty array.
		/// </summary>
		public string[] ReadNameList()
		{
			string text = this.ReadSsh2String();
			if (text.Length == 0)
			{
				return new string[0];
			}
			return text.Split(',');
		}

		/// <summary>
		/// Returns the magnitude of a non-negative mpint, without the zero byte that keeps the top
		/// bit clear; a negative value throws ReaderException.
		/// </summary>
		public byte[] ReadMpInt()
		{
			byte[] data = this.ReadSsh2BinaryString();
			if (data.Length == 0)
			{
				return data;
			}
			if (data[0] >= 128)
			{
				throw new ReaderException("Negative mpint.");
			}
			if (data[0] == 0)
			{
				byte[] result = new byte[data.Length - 1];
				Buffer.BlockCopy(data, 1, result, 0, result.Length);
				return result;
			}
			return data;
		}
	}
}
