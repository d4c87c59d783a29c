using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Rebex.Net.Internal
{
	/// <summary>
	/// A request or response stream of a <see cref="WebClient"/>: it reports the bytes that pass
	/// through it and, when closed, runs what completes the transfer.
	/// </summary>
	internal class WebClientStream : Stream
	{
		private readonly Stream inner;
		private readonly long total;
		private readonly Action<long, long> progress;
		private readonly Action closed;
		private long transferred;
		private bool disposed;

		/// <param name="inner">The stream of the request or response.</param>
		/// <param name="total">The number of bytes expected, or -1.</param>
		/// <param name="progress">Called with the bytes transferred so far and the total after each read or write.</param>
		/// <param name="closed">Called once after the inner stream is closed, or null.</param>
		public WebClientStream(Stream inner, long total, Action<long, long> progress, Action closed)
		{
			this.inner = inner;
			this.total = total;
			this.progress = progress;
			this.closed = closed;
		}

		public override bool CanRead
		{
			get { return this.inner.CanRead; }
		}

		public override bool CanSeek
		{
			get { return false; }
		}

		public override bool CanWrite
		{
			get { return this.inner.CanWrite; }
		}

		public override long Length
		{
			get { throw new NotSupportedException(); }
		}

		public override long Position
		{
			get { return this.transferred; }
			set { throw new NotSupportedException(); }
		}

		private void Report(int count)
		{
			if (count > 0)
			{
				this.transferred += count;
				this.progress(this.transferred, this.total);
			}
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			int read = this.inner.Read(buffer, offset, count);
			this.Report(read);
			return read;
		}

		public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
		{
			int read = await this.inner.ReadAsync(buffer, offset, count, cancellationToken).ConfigureAwait(false);
			this.Report(read);
			return read;
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			this.inner.Write(buffer, offset, count);
			this.Report(count);
		}

		public override async Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
		{
			await this.inner.WriteAsync(buffer, offset, count, cancellationToken).ConfigureAwait(false);
			this.Report(count);
		}

		public override void Flush()
		{
			this.inner.Flush();
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && !this.disposed)
			{
				this.disposed = true;
				this.inner.Dispose();
				if (this.closed != null)
				{
					this.closed();
				}
			}
			base.Dispose(disposing);
		}
	}
}
