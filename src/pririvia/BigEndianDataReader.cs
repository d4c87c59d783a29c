using System;

namespace pririvia
{
	/// <summary>
	/// Reads big-endian values from a byte range, front to back. Reading past the end throws
	/// InvalidOperationException.
	/// </summary>
	internal class BigEndianDataReader : IDisposable
	{
		protected byte[] buffer;

		protected int start;

		protected int position;

		protected int length;

		public BigEndianDataReader()
		{
		}

		public BigEndianDataReader(ArraySlice<byte> data)
		{
			this.efctj(data);
		}

		/// <summary>
		/// Makes the range the data to read, from its first byte.
		/// </summary>
		protected void efctj(ArraySlice<byte> data)
		{
			this.buffer = data.Array;
			this.start = data.Offset;
			this.position = 0;
			this.length = data.Count;
		}

		/// <summary>
		/// Offset of the next byte to read, from the start of the data.
		/// </summary>
		public virtual int nkkoq
		{
			get
			{
				return this.position;
			}
			set
			{
				if (value < 0 || value > this.length)
				{
					throw new ArgumentOutOfRangeException("value");
				}
				this.position = value;
			}
		}

		/// <summary>
		/// Length of the data.
		/// </summary>
		public virtual int kmzrg
		{
			get
			{
				return this.length;
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		protected void Need(int count)
		{
			if (count < 0 || this.length - this.position < count)
			{
				throw new InvalidOperationException("Not enough data.");
			}
		}

		public byte chgzi()
		{
			this.Need(1);
			return this.buffer[this.start + this.position++];
		}

		public ushort ReadUInt16()
		{
			this.Need(2);
			int i = this.start + this.position;
			this.position += 2;
			return HttpLib.Impl.BigIntegers.ReadUInt16BigEndian(this.buffer, i);
		}

		public short mezlg()
		{
			return (short)this.ReadUInt16();
		}

		public int nbtge()
		{
			this.Need(4);
			int i = this.start + this.position;
			this.position += 4;
			return HttpLib.Impl.BigIntegers.ReadInt32BigEndian(this.buffer, i);
		}

		public uint ReadUInt32()
		{
			return (uint)this.nbtge();
		}

		/// <summary>
		/// Reads a little-endian 32-bit integer, as CNG key blobs store them.
		/// </summary>
		public int opjgf()
		{
			this.Need(4);
			int i = this.start + this.position;
			this.position += 4;
			return HttpLib.Impl.BigIntegers.ReadInt32LittleEndian(this.buffer, i);
		}

		public byte[] hczkv(int count)
		{
			this.Need(count);
			byte[] result = new byte[count];
			this.krvov(result, 0, count);
			return result;
		}

		public void krvov(byte[] destination, int offset, int count)
		{
			this.Need(count);
			Buffer.BlockCopy(this.buffer, this.start + this.position, destination, offset, count);
			this.position += count;
		}

		/// <summary>
		/// Returns the next count bytes as a range of the data itself, without copying.
		/// </summary>
		public ArraySlice<byte> pcoid(int count)
		{
			this.Need(count);
			ArraySlice<byte> result = new ArraySlice<byte>(this.buffer, this.start + this.position, count);
			this.position += count;
			return result;
		}

		/// <summary>
		/// Reads an SSH string: a 32-bit length and that many bytes.
		/// </summary>
		public byte[] zzcdx()
		{
			return this.hczkv(this.nbtge());
		}

		public void sklwb(int count)
		{
			this.Need(count);
			this.position += count;
		}

		public virtual void Dispose()
		{
			this.buffer = null;
			this.start = 0;
			this.position = 0;
			this.length = 0;
		}
	}
}
