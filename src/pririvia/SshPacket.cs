/*
 * Serializes packet fields into a writer in the same big-endian layout the reader parses.
 * 32-bit integers go high byte first, lengths are 32-bit prefixes, text is encoded with the
 * writer's Encoding and name lists are joined with commas. Derived packets override the save method
 * to write their fields through these static helpers. GetBytes runs it against a fresh writer and
 * returns the writer's contents.
 */
using System;
using System.Text;

namespace pririvia
{
	internal abstract class SshPacket
	{
		public bool Processed
		{
			get
			{
				return this.processed;
			}
			set
			{
				this.processed = value;
			}
		}

		/// <summary>
		/// The base packet has no layout, so GetBytes throws NotSupportedException unless a derived
		/// type overrides this.
		/// </summary>
		public virtual void bfpkr(SshWriter writer)
		{
			throw new NotSupportedException();
		}

		public byte[] GetBytes(Encoding encoding)
		{
			SshWriter writer = new SshWriter(encoding);
			this.bfpkr(writer);
			return writer.ToArray();
		}

		public static void ifmfx(SshWriter writer, byte value)
		{
			writer.WriteByte(value);
		}

		public static void fhqbi(SshWriter writer, bool value)
		{
			writer.WriteByte((byte)(value ? 1 : 0));
		}

		public static void nqpei(SshWriter writer, uint value)
		{
			writer.WriteByte((byte)(value >> 24 & 255U));
			writer.WriteByte((byte)(value >> 16 & 255U));
			writer.WriteByte((byte)(value >> 8 & 255U));
			writer.WriteByte((byte)(value & 255U));
		}

		public static void ybygg(SshWriter writer, int value)
		{
			SshPacket.nqpei(writer, (uint)value);
		}

		public static void WriteInt64(SshWriter writer, long value)
		{
			ulong num = (ulong)value;
			// The high 32 bits go first, so -1 becomes eight 0xFF bytes.
			SshPacket.nqpei(writer, (uint)(num >> 32));
			SshPacket.nqpei(writer, (uint)(num & 4294967295UL));
		}

		public static void WriteMPInt(SshWriter writer, byte[] value)
		{
			int num = value.Length;
			// An empty value, or one whose first byte has the high bit set, gets an extra leading
			// zero byte and a length one larger. So {0x80} is written as 00 00 00 02 00 80, and an
			// empty value as 00 00 00 01 00.
			if (num == 0 || value[0] >= 128)
			{
				SshPacket.nqpei(writer, (uint)(num + 1));
				writer.WriteByte(0);
			}
			else
			{
				SshPacket.nqpei(writer, (uint)num);
			}
			if (value != null)
			{
				writer.Write(value, 0, value.Length);
			}
		}

		public static void xrtqq(SshWriter writer, byte[] value, bool raw)
		{
			// When raw is set the bytes are written with no length prefix.
			if (!raw)
			{
				SshPacket.nqpei(writer, (uint)value.Length);
			}
			writer.Write(value, 0, value.Length);
		}

		public static void xrtqq(SshWriter writer, byte[] value, int offset, int count, bool raw)
		{
			if (offset < 0)
			{
				throw ExceptionHelper.InternalAddArgumentOutOfRangeExceptionWithMessageAndParamName("offset", offset, StringUtil.Format("Negative offset ({0}).", new object[]
				{
					offset
				}));
			}
			if (count < 0)
			{
				throw ExceptionHelper.InternalAddArgumentOutOfRangeExceptionWithMessageAndParamName("count", count, StringUtil.Format("Negative byte count ({0}).", new object[]
				{
					count
				}));
			}
			// The prefix carries count, not value.Length, and only the signs of offset and count
			// are checked.
			if (!raw)
			{
				SshPacket.nqpei(writer, (uint)count);
			}
			writer.Write(value, offset, count);
		}

		public static void hrocb(SshWriter writer, string[] names)
		{
			SshPacket.lzohi(writer, string.Join(",", names));
		}

		public static void lzohi(SshWriter writer, string value)
		{
			SshPacket.xrtqq(writer, writer.Encoding.GetBytes(value), false);
		}

		public static void WriteValues(SshWriter writer, object[] values)
		{
			if (values == null)
			{
				return;
			}
			// Each uint becomes four bytes and each string becomes a length-prefixed string. Any
			// other element type throws after the earlier elements have already been written.
			for (int i = 0; i < values.Length; i++)
			{
				object obj = values[i];
				if (obj is uint)
				{
					SshPacket.nqpei(writer, (uint)obj);
				}
				else
				{
					string text = obj as string;
					if (text == null)
					{
						throw new NotSupportedException();
					}
					SshPacket.lzohi(writer, text);
				}
			}
		}

		public static string ToHex(byte[] value)
		{
			// Hex digits come out uppercase with no separators, and leading zero digits are
			// stripped: {0x00, 0x1A} gives "1A". A result with no digits left becomes "0".
			string text = BitConverter.ToString(value).Replace("-", "").TrimStart(new char[]
			{
				'0'
			});
			if (text.Length == 0)
			{
				return "0";
			}
			return text;
		}

		private bool processed;
	}
}
