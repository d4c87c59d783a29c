using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Rebex.Net;

namespace pririvia
{
	/// <summary>
	/// A socket over a channel, with the endpoints of the connection the channel runs on.
	/// </summary>
	internal class mtqxr : ISocket
	{
		private readonly ISocketChannel channel;

		private readonly EndPoint localEndPoint;

		private readonly EndPoint remoteEndPoint;

		private readonly byte[] pollBuffer = new byte[1];

		private Task<int> pendingRead;

		private bool closed;

		public mtqxr(ISocketChannel channel, EndPoint localEndPoint, EndPoint remoteEndPoint)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			this.channel = channel;
			this.localEndPoint = localEndPoint;
			this.remoteEndPoint = remoteEndPoint;
		}

		public int Timeout { get; set; }

		public bool Connected
		{
			get { return !this.closed; }
		}

		public EndPoint LocalEndPoint
		{
			get { return this.localEndPoint; }
		}

		public EndPoint RemoteEndPoint
		{
			get { return this.remoteEndPoint; }
		}

		public void Connect(EndPoint remoteEP)
		{
			throw new NotSupportedException("The socket is already connected.");
		}

		public void Connect(string serverName, int serverPort)
		{
			throw new NotSupportedException("The socket is already connected.");
		}

		public int Send(byte[] buffer, int offset, int size, SocketFlags socketFlags)
		{
			return this.Wait(this.channel.SendAsync(new ArraySegment<byte>(buffer, offset, size)));
		}

		public int Receive(byte[] buffer, int offset, int size, SocketFlags socketFlags)
		{
			if (size == 0)
			{
				return 0;
			}
			if (this.pendingRead != null)
			{
				// the byte a poll read comes first
				int polled = this.Wait(this.pendingRead);
				this.pendingRead = null;
				if (polled == 0)
				{
					return 0;
				}
				buffer[offset] = this.pollBuffer[0];
				return 1;
			}
			return this.Wait(this.channel.ReceiveAsync(new ArraySegment<byte>(buffer, offset, size)));
		}

		public bool Poll(int microSeconds, SocketSelectMode mode)
		{
			if (this.pendingRead == null)
			{
				this.pendingRead = this.channel.ReceiveAsync(new ArraySegment<byte>(this.pollBuffer));
			}
			return microSeconds < 0 ? this.pendingRead.Wait(-1) : this.pendingRead.Wait(TimeSpan.FromTicks(microSeconds * 10L));
		}

		public void Shutdown(SocketShutdown how)
		{
			if (how != SocketShutdown.Receive)
			{
				this.Wait(this.channel.ShutdownAsync());
			}
		}

		public void Close()
		{
			if (!this.closed)
			{
				this.closed = true;
				this.channel.Dispose();
			}
		}

		private int Wait(Task<int> task)
		{
			if (this.Timeout > 0 && !task.Wait(this.Timeout))
			{
				throw new SocketException((int)SocketError.TimedOut);
			}
			return task.GetAwaiter().GetResult();
		}

		private void Wait(Task task)
		{
			if (this.Timeout > 0 && !task.Wait(this.Timeout))
			{
				throw new SocketException((int)SocketError.TimedOut);
			}
			task.GetAwaiter().GetResult();
		}
	}
}
