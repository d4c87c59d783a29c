using System;
using System.IO;
using System.Net.Sockets;
using Rebex.Net;

namespace pririvia
{
	/// <summary>
	/// A stream over a connected <see cref="ISocket"/>, on which the TLS 1.0-1.2 engine reads and writes its
	/// records.
	/// </summary>
	internal sealed class SocketStream : Stream
	{
		private readonly ISocket socket;

		public SocketStream(ISocket socket)
		{
			this.socket = socket;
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
			get { return true; }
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

		public override int Read(byte[] buffer, int offset, int count)
		{
			return this.socket.Receive(buffer, offset, count, SocketFlags.None);
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			while (count > 0)
			{
				int n = this.socket.Send(buffer, offset, count, SocketFlags.None);
				offset += n;
				count -= n;
			}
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
	}
}
