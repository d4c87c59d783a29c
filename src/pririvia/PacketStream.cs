using System;
using System.Text;

namespace pririvia
{
	/// <summary>
	/// A byte buffer that is written and read at one position. Writes overwrite or append at the
	/// position and grow the buffer as needed; big-endian integers and the SSH string and mpint
	/// forms are written, plus little-endian integers for CNG key blobs.
	/// </summary>
	internal class PacketStream : BigEndianDataReader
	{
		public PacketStream() : this(new byte[256], 0)
		{
		}

		/// <summary>
		/// Works over the whole array, which counts as data already.
		/// </summary>
		public PacketStream(byte[] buffer) : this(buffer, buffer.Length)
		{
		}

		public PacketStream(byte[] buffer, int length)
		{
			this.buffer = buffer;
			this.length = length;
		}

		public PacketStream(ArraySlice<byte> data) : base(data)
		{
		}

		/// <summary>
		/// The byte at the given offset from the start of the data.
		/// </summary>
		public byte this[int index]
		{
			get
			{
				if (index < 0 || index >= this.length)
				{
					throw new ArgumentOutOfRangeException("index");
				}
				return this.buffer[this.start + index];
			}
		}

		/// <summary>
		/// Room from the start of the data to the end of the array.
		/// </summary>
		public int fjodo
		{
			get
			{
				return this.buffer == null ? 0 : this.buffer.Length - this.start;
			}
		}

		/// <summary>
		/// A position past the end of the data makes the bytes up to it part of the data.
		/// </summary>
		public override int nkkoq
		{
			get
			{
				return this.position;
			}
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("value");
				}
				this.efdvl(value);
				this.position = value;
				if (value > this.length)
				{
					this.length = value;
				}
			}
		}

		/// <summary>
		/// Setting the length grows the buffer when needed and pulls the position back inside it.
		/// </summary>
		public override int kmzrg
		{
			get
			{
				return this.length;
			}
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("value");
				}
				this.efdvl(value);
				this.length = value;
				if (this.position > value)
				{
					this.position = value;
				}
			}
		}

		/// <summary>
		/// Makes room for at least the given number of bytes from the start of the data.
		/// </summary>
		public void efdvl(int capacity)
		{
			if (capacity <= this.fjodo)
			{
				return;
			}
			byte[] larger = new byte[Math.Max(capacity, this.fjodo * 2)];
			if (this.buffer != null)
			{
				Buffer.BlockCopy(this.buffer, this.start, larger, 0, this.length);
			}
			this.buffer = larger;
			this.start = 0;
		}

		private int Advance(int count)
		{
			this.efdvl(this.position + count);
			int index = this.start + this.position;
			this.position += count;
			if (this.position > this.length)
			{
				this.length = this.position;
			}
			return index;
		}

		public void zzlll(byte value)
		{
			int i = this.Advance(1);
			this.buffer[i] = value;
		}

		public void quymd(bool value)
		{
			this.zzlll((byte)(value ? 1 : 0));
		}

		public void WriteUInt16(ushort value)
		{
			int i = this.Advance(2);
			ByteUtil.rclpj(this.buffer, i, value);
		}

		public void hihor(int value)
		{
			int i = this.Advance(4);
			ByteUtil.xcfps(this.buffer, i, value);
		}

		public void WriteUInt32(uint value)
		{
			this.hihor((int)value);
		}

		/// <summary>
		/// Writes a little-endian 32-bit integer.
		/// </summary>
		public void getrk(int value)
		{
			int i = this.Advance(4);
			ByteUtil.tomtz(this.buffer, i, value);
		}

		/// <summary>
		/// Writes the bytes with no length prefix.
		/// </summary>
		public void WriteBytes(byte[] data)
		{
			int i = this.Advance(data.Length);
			Buffer.BlockCopy(data, 0, this.buffer, i, data.Length);
		}

		/// <summary>
		/// Writes count copies of a byte.
		/// </summary>
		public void vshje(byte value, int count)
		{
			int i = this.Advance(count);
			for (int end = i + count; i < end; i++)
			{
				this.buffer[i] = value;
			}
		}

		/// <summary>
		/// Writes count zero bytes.
		/// </summary>
		public void vnakw(int count)
		{
			this.vshje(0, count);
		}

		/// <summary>
		/// Writes an SSH string: a 32-bit length and the bytes.
		/// </summary>
		public void pgreb(byte[] data, int offset, int count)
		{
			this.hihor(count);
			int i = this.Advance(count);
			Buffer.BlockCopy(data, offset, this.buffer, i, count);
		}

		public void aiftd(byte[] data)
		{
			this.pgreb(data, 0, data.Length);
		}

		public void mxvof(string value)
		{
			this.aiftd(Encoding.UTF8.GetBytes(value));
		}

		/// <summary>
		/// Writes an unsigned big-endian value as an SSH mpint: leading zeros are dropped and a
		/// zero byte is put in front when the top bit is set.
		/// </summary>
		public void krxez(byte[] value)
		{
			int first = 0;
			while (first < value.Length && value[first] == 0)
			{
				first++;
			}
			int count = value.Length - first;
			bool pad = count > 0 && value[first] >= 128;
			this.hihor(pad ? count + 1 : count);
			if (pad)
			{
				this.zzlll(0);
			}
			int i = this.Advance(count);
			Buffer.BlockCopy(value, first, this.buffer, i, count);
		}

		/// <summary>
		/// Returns a copy of the data.
		/// </summary>
		public byte[] dexif()
		{
			byte[] result = new byte[this.length];
			Buffer.BlockCopy(this.buffer, this.start, result, 0, this.length);
			return result;
		}

		/// <summary>
		/// Returns a copy of the data as a range, so it outlives the buffer.
		/// </summary>
		public ArraySlice<byte> bsiil()
		{
			return new ArraySlice<byte>(this.dexif());
		}

		/// <summary>
		/// The underlying array; the data starts at its beginning unless the buffer was made over a
		/// range.
		/// </summary>
		public byte[] xswxd()
		{
			return this.buffer;
		}

		/// <summary>
		/// The whole room of the buffer, data and free space, as a range of the array.
		/// </summary>
		public ArraySlice<byte> dxzmm()
		{
			return new ArraySlice<byte>(this.buffer, this.start, this.fjodo);
		}

		/// <summary>
		/// Empties the buffer and keeps its room.
		/// </summary>
		public void hyptn()
		{
			this.position = 0;
			this.length = 0;
		}

		/// <summary>
		/// Drops the first count bytes of the data and moves the rest to the front.
		/// </summary>
		public void itzzo(int count)
		{
			if (count < 0 || count > this.length)
			{
				throw new ArgumentOutOfRangeException("count");
			}
			Buffer.BlockCopy(this.buffer, this.start + count, this.buffer, this.start, this.length - count);
			this.length -= count;
			this.position = Math.Max(0, this.position - count);
		}

		/// <summary>
		/// Hands over the room of the buffer and leaves it empty.
		/// </summary>
		public ArraySlice<byte> ijcdu()
		{
			ArraySlice<byte> result = this.buffer == null ? ArraySlice<byte>.Empty : this.dxzmm();
			base.Dispose();
			return result;
		}
	}
}
