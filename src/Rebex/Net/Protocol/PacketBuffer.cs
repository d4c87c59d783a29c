/*
 * The SSH data types of RFC 4251 under readable names, on top of the shared byte buffer: bytes,
 * booleans, 32-bit integers, binary strings with a 32-bit length prefix, UTF-8 strings,
 * comma-separated name lists and multiple-precision integers. A buffer built over received bytes
 * is read from the front; an empty one grows as it is written and ToArray returns what was
 * written. A read past the end of the data or a malformed field throws ReaderException, which the
 * message parsers turn into an SshException.
 */
using System;
using System.Text;
using pririvia;

namespace Rebex.Net.Protocol
{
	internal class PacketBuffer : PacketStream
	{
		private static readonly Encoding StrictUtf8 = new UTF8Encoding(false, true);

		public PacketBuffer()
		{
		}

		public PacketBuffer(byte[] data) : base(data)
		{
		}

		public PacketBuffer(byte[] buffer, int length) : base(buffer, length)
		{
		}

		public PacketBuffer(ArraySlice<byte> data) : base(data)
		{
		}

		/// <summary>
		/// Writes a message, its type byte first.
		/// </summary>
		public void lxcdh(IPacket packet)
		{
			packet.Serialize(this);
		}

		public byte[] ToArray()
		{
			return this.dexif();
		}

		public void WriteByte(byte value)
		{
			this.zzlll(value);
		}

		public void WriteBoolean(bool value)
		{
			this.quymd(value);
		}

		public void WriteInt32(int value)
		{
			this.hihor(value);
		}

		/// <summary>
		/// Writes the bytes with no length prefix.
		/// </summary>
		public void WriteRawBytes(byte[] data, int offset, int count)
		{
			byte[] part = new byte[count];
			Buffer.BlockCopy(data, offset, part, 0, count);
			this.WriteBytes(part);
		}

		public void WriteSsh2BinaryString(byte[] data)
		{
			this.aiftd(data);
		}

		public void WriteSsh2String(string value)
		{
			this.mxvof(value);
		}

		public void WriteNameList(string[] names)
		{
			this.mxvof(string.Join(",", names));
		}

		/// <summary>
		/// Writes an unsigned big-endian value as an mpint; zero is written with a zero length.
		/// </summary>
		public void WriteMpInt(byte[] value)
		{
			this.krxez(value);
		}

		public byte ReadByte()
		{
			try
			{
				return this.chgzi();
			}
			catch (InvalidOperationException ex)
			{
				throw new ReaderException(ex.Message);
			}
		}

		public bool ReadBoolean()
		{
			return this.ReadByte() != 0;
		}

		public int ReadInt32()
		{
			try
			{
				return this.nbtge();
			}
			catch (InvalidOperationException ex)
			{
				throw new ReaderException(ex.Message);
			}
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
			try
			{
				return this.hczkv(count);
			}
			catch (InvalidOperationException ex)
			{
				throw new ReaderException(ex.Message);
			}
		}

		/// <summary>
		/// A length that does not fit in the bytes left (or reads as negative) throws
		/// ReaderException before anything is copied.
		/// </summary>
		public byte[] ReadSsh2BinaryString()
		{
			return this.ReadBytes(this.ReadInt32());
		}

		public string ReadSsh2String()
		{
			byte[] data = this.ReadSsh2BinaryString();
			try
			{
				return StrictUtf8.GetString(data);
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
