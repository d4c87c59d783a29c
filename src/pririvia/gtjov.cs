using System;
using System.IO;
using System.IO.Compression;

namespace pririvia
{
	/// <summary>
	/// Decompresses one continuous deflate stream (RFC 1951) that arrives in pieces.
	/// </summary>
	internal sealed class gtjov : fvomo, IDisposable
	{
		private readonly InputStream input;

		private readonly DeflateStream inflate;

		private oaxjt state;

		public gtjov()
		{
			this.input = new InputStream();
			this.inflate = new DeflateStream(this.input, CompressionMode.Decompress, true);
		}

		/// <summary>
		/// Gets whether the last <see cref="millb"/> used up the input.
		/// </summary>
		public oaxjt jxmao
		{
			get { return this.state; }
		}

		/// <summary>
		/// Adds compressed input.
		/// </summary>
		public void bswaw(byte[] buffer, int offset, int count, zfahu flush)
		{
			this.input.Add(buffer, offset, count);
		}

		/// <summary>
		/// Decompresses into up to <paramref name="count"/> bytes and returns how many it wrote.
		/// </summary>
		public int millb(byte[] buffer, int offset, int count)
		{
			int length = 0;
			while (length < count)
			{
				int read = this.inflate.Read(buffer, offset + length, count - length);
				if (read == 0)
					break;
				length += read;
			}
			this.state = length < count ? oaxjt.zzusm : oaxjt.kcwrn;
			return length;
		}

		/// <summary>
		/// Gets the number of compressed bytes not yet read.
		/// </summary>
		public int fypsj()
		{
			return this.input.Available;
		}

		public void Dispose()
		{
			this.inflate.Dispose();
		}

		/// <summary>
		/// The compressed bytes received so far and not yet read; reading past them gives 0.
		/// </summary>
		private sealed class InputStream : Stream
		{
			private byte[] data = new byte[0];

			private int position;

			private int length;

			public int Available
			{
				get { return this.length - this.position; }
			}

			public void Add(byte[] buffer, int offset, int count)
			{
				int available = this.Available;
				if (this.data.Length < available + count)
				{
					byte[] grown = new byte[Math.Max(available + count, this.data.Length * 2)];
					Array.Copy(this.data, this.position, grown, 0, available);
					this.data = grown;
				}
				else
				{
					Array.Copy(this.data, this.position, this.data, 0, available);
				}
				Array.Copy(buffer, offset, this.data, available, count);
				this.position = 0;
				this.length = available + count;
			}

			public override int Read(byte[] buffer, int offset, int count)
			{
				int length = Math.Min(count, this.Available);
				Array.Copy(this.data, this.position, buffer, offset, length);
				this.position += length;
				return length;
			}

			public override bool CanRead
			{
				get { return true; }
			}

			public override bool CanSeek
			{
				get { return false; }
			}

			public override bool CanWrite
			{
				get { return false; }
			}

			public override long Length
			{
				get { throw new NotSupportedException(); }
			}

			public override long Position
			{
				get { throw new NotSupportedException(); }
				set { throw new NotSupportedException(); }
			}

			public override void Flush()
			{
			}

			public override long Seek(long offset, SeekOrigin origin)
			{
				throw new NotSupportedException();
			}

			public override void SetLength(long value)
			{
				throw new NotSupportedException();
			}

			public override void Write(byte[] buffer, int offset, int count)
			{
				throw new NotSupportedException();
			}
		}
	}
}
