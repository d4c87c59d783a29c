using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using HttpInternal;
using pririvia;

namespace Rebex.Net.Internal
{
	/// <summary>
	/// The body of one HTTP response as it comes off the connection: a declared number of bytes,
	/// chunks (RFC 7230 4.1), or everything up to the closing of the connection.
	/// </summary>
	internal class HttpResponseStream : Stream
	{
		private readonly HttpResponseReader owner;
		private readonly jdsja reader;
		private readonly bool chunked;

		/// <summary>
		/// Bytes left in the body (length mode) or in the current chunk; -1 reads up to the end of the connection.
		/// </summary>
		private long remaining;
		private bool firstChunk;
		private bool ended;
		private long position;

		public HttpResponseStream(HttpResponseReader owner, jdsja reader, long contentLength, bool chunked)
		{
			this.owner = owner;
			this.reader = reader;
			this.chunked = chunked;
			this.firstChunk = true;
			this.remaining = chunked ? 0 : contentLength;
			if (!chunked && contentLength == 0)
			{
				this.ended = true;
			}
		}

		/// <summary>
		/// Gets whether the whole body has been read.
		/// </summary>
		public bool IsComplete
		{
			get { return this.ended; }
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
			get { return this.position; }
			set { throw new NotSupportedException(); }
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			return this.ReadAsync(buffer, offset, count, CancellationToken.None).GetAwaiter().GetResult();
		}

		public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
		{
			if (count == 0 || this.ended)
			{
				return 0;
			}
			if (this.chunked && this.remaining == 0 && !await this.NextChunkAsync().ConfigureAwait(false))
			{
				return 0;
			}
			int wanted = this.remaining < 0 ? count : (int)Math.Min(count, this.remaining);
			int received = await this.reader.igapj(new ArraySlice<byte>(buffer, offset, wanted)).ConfigureAwait(false);
			if (received == 0)
			{
				if (this.remaining >= 0)
				{
					throw new HttpException("Connection was closed by the server before the whole response body was received.", HttpExceptionStatus.ConnectionClosed);
				}
				this.End();
				return 0;
			}
			this.position += received;
			if (this.remaining > 0)
			{
				this.remaining -= received;
				if (this.remaining == 0 && !this.chunked)
				{
					this.End();
				}
			}
			return received;
		}

		/// <summary>
		/// Reads the line that ends the previous chunk and the size line of the next one; false after
		/// the last chunk and its trailer.
		/// </summary>
		private async Task<bool> NextChunkAsync()
		{
			if (!this.firstChunk && await this.ReadLineAsync().ConfigureAwait(false) != string.Empty)
			{
				throw new HttpException("Chunk data is not followed by CRLF.", HttpExceptionStatus.ServerProtocolViolation);
			}
			this.firstChunk = false;

			string line = await this.ReadLineAsync().ConfigureAwait(false);
			int extension = line.IndexOf(';');
			string size = (extension < 0 ? line : line.Substring(0, extension)).Trim();
			long length;
			if (size.Length == 0 || !long.TryParse(size, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out length) || length < 0)
			{
				throw new HttpException(StringUtil.Format("Invalid chunk size '{0}'.", line), HttpExceptionStatus.ServerProtocolViolation);
			}
			if (length > 0)
			{
				this.remaining = length;
				return true;
			}

			// The last chunk: skip the trailer fields up to the empty line.
			while (await this.ReadLineAsync().ConfigureAwait(false) != string.Empty)
			{
			}
			this.End();
			return false;
		}

		private async Task<string> ReadLineAsync()
		{
			string line = await this.reader.ReadLineAsync().ConfigureAwait(false);
			if (line == null)
			{
				throw new HttpException("Connection was closed by the server before the whole response body was received.", HttpExceptionStatus.ConnectionClosed);
			}
			return line;
		}

		private void End()
		{
			this.ended = true;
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

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.owner.Close();
			}
			base.Dispose(disposing);
		}
	}
}
