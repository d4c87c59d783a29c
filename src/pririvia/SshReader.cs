/*
 * Reads fields from a byte range in big-endian order, advancing the position and shrinking the
 * remaining count together so that each read starts where the previous one ended. Integers, flags
 * and raw bytes are read directly. Blobs, text, name lists and multi-precision integers first read
 * a 32-bit length, then check it against a size cap and against the bytes left. A read that would
 * pass the end throws InvalidOperationException with one of the class's message constants.
 */
using System;
using System.Text;

namespace pririvia
{
	internal class SshReader
	{
		public byte[] GetBuffer()
		{
			return this.buffer;
		}

		public int Position
		{
			get
			{
				return this.position;
			}
		}

		public int Remaining
		{
			get
			{
				return this.remaining;
			}
		}

		/// <summary>
		/// Offset and count are not checked against the array length here, so they bound every
		/// later read.
		/// </summary>
		public SshReader(byte[] buffer, int offset, int count, Encoding encoding)
		{
			this.buffer = buffer;
			this.position = offset;
			this.remaining = count;
			this.encoding = encoding;
		}

		public byte jwwfv()
		{
			if (this.remaining == 0)
			{
				throw new InvalidOperationException("Not enough data.");
			}
			byte result = this.buffer[this.position];
			this.position++;
			this.remaining--;
			return result;
		}

		public bool ogzjs()
		{
			return this.jwwfv() != 0;
		}

		public int hbckj()
		{
			return (int)this.znlyi();
		}

		public uint znlyi()
		{
			if (this.remaining < 4)
			{
				throw new InvalidOperationException("Not enough data.");
			}
			// Combines four bytes with the most significant first, so 00 00 01 02 gives 258.
			int result = this.buffer[this.position] * 16777216 + this.buffer[this.position + 1] * 65536 + this.buffer[this.position + 2] * 256 + this.buffer[this.position + 3];
			this.position += 4;
			this.remaining -= 4;
			return (uint)result;
		}

		public long ReadInt64()
		{
			return (long)this.ReadUInt64();
		}

		public ulong ReadUInt64()
		{
			uint num = this.znlyi();
			// The high word is read first, so 00 00 00 01 00 00 00 02 gives 4294967298.
			return (ulong)num * 4294967296UL + (ulong)this.znlyi();
		}

		public byte[] lupiy(int count)
		{
			if (this.remaining < count)
			{
				throw new InvalidOperationException("Not enough data.");
			}
			byte[] array = new byte[count];
			Array.Copy(this.buffer, this.position, array, 0, count);
			this.position += count;
			this.remaining -= count;
			return array;
		}

		public byte[] ReadMPInt(bool unsigned)
		{
			uint num = this.znlyi();
			// Lengths over 65535 are refused before any payload byte is examined.
			if (num > 65535U)
			{
				throw new InvalidOperationException("Data too long.");
			}
			if ((long)this.remaining < (long)((ulong)num))
			{
				throw new InvalidOperationException("Not enough data.");
			}
			if (num == 0U)
			{
				return new byte[0];
			}
			// Signed values come back exactly as stored, including any sign byte.
			if (!unsigned)
			{
				return this.lupiy((int)num);
			}
			// Unsigned mode rejects a first byte with the high bit set, which would mean a
			// negative two's-complement number. It also drops one leading zero padding byte, so 00
			// 00 00 03 00 80 01 returns {0x80, 0x01}.
			if (this.buffer[this.position] >= 128)
			{
				throw new InvalidOperationException("Invalid data.");
			}
			if (this.buffer[this.position] == 0)
			{
				num -= 1U;
				this.position++;
				this.remaining--;
			}
			return this.lupiy((int)num);
		}

		public byte[] kexvf()
		{
			uint num = this.znlyi();
			// Blobs may hold up to 65536 bytes, one more than ReadMPInt allows.
			if (num > 65536U)
			{
				throw new InvalidOperationException("Data too long.");
			}
			if ((long)this.remaining < (long)((ulong)num))
			{
				throw new InvalidOperationException("Not enough data.");
			}
			return this.lupiy((int)num);
		}

		public string nrpal()
		{
			byte[] array = this.kexvf();
			string @string = this.encoding.GetString(array, 0, array.Length);
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < @string.Length; i++)
			{
				char c = @string[i];
				if (c >= ' ' || c == '\t' || c == '\n' || c == '\r')
				{
					stringBuilder.Append(c);
				}
			}
			return stringBuilder.ToString();
		}

		public string[] fllyf()
		{
			string text = this.nrpal();
			if (text.Length == 0)
			{
				return new string[0];
			}
			// Trailing commas are trimmed before splitting, so "a,b," yields ["a","b"]; inner
			// empty names such as those in "a,,b" are kept.
			return text.TrimEnd(new char[]
			{
				','
			}).Split(new char[]
			{
				','
			});
		}

		public byte[] ReadRemaining()
		{
			// Consumes everything left and returns an empty array when nothing remains.
			return this.lupiy(this.remaining);
		}

		private readonly Encoding encoding;

		private readonly byte[] buffer;

		private int position;

		private int remaining;

		public const string NotEnoughData = "Not enough data.";

		public const string DataTooLong = "Data too long.";

		public const string InvalidData = "Invalid data.";
	}
}
