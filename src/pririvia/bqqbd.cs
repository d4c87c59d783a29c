using System;
using System.IO;
using System.IO.Compression;

namespace pririvia
{
	/// <summary>
	/// Compresses one continuous deflate stream (RFC 1951) in pieces, as the SSH "zlib"
	/// compression does: each piece of input is flushed so the peer can decode it at once.
	/// </summary>
	internal sealed class bqqbd : fvomo, IDisposable
	{
		private readonly MemoryStream output;

		private readonly DeflateStream deflate;

		private int position;

		/// <summary>
		/// Creates a compressor with the given zlib compression level (0 to 9).
		/// </summary>
		public bqqbd(int level)
		{
			this.output = new MemoryStream();
			ZLibCompressionOptions options = new ZLibCompressionOptions();
			options.CompressionLevel = Math.Max(0, Math.Min(9, level));
			this.deflate = new DeflateStream(this.output, options, true);
		}

		/// <summary>
		/// Gets whether all output was taken.
		/// </summary>
		public oaxjt jxmao
		{
			get { return this.fypsj() == 0 ? oaxjt.zzusm : oaxjt.kcwrn; }
		}

		/// <summary>
		/// Adds input to compress.
		/// </summary>
		public void bswaw(byte[] buffer, int offset, int count, zfahu flush)
		{
			this.deflate.Write(buffer, offset, count);
			if (flush == zfahu.rzjsm)
				this.deflate.Flush();
		}

		/// <summary>
		/// Takes up to <paramref name="count"/> bytes of output and returns how many it took.
		/// </summary>
		public int millb(byte[] buffer, int offset, int count)
		{
			int length = Math.Min(count, this.fypsj());
			Array.Copy(this.output.GetBuffer(), this.position, buffer, offset, length);
			this.position += length;
			if (this.position == (int)this.output.Length)
			{
				this.output.SetLength(0);
				this.position = 0;
			}
			return length;
		}

		/// <summary>
		/// Gets the number of output bytes waiting.
		/// </summary>
		public int fypsj()
		{
			return (int)this.output.Length - this.position;
		}

		public void Dispose()
		{
			this.deflate.Dispose();
			this.output.Dispose();
		}
	}
}
