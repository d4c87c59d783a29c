using System;
using System.Net;
using System.Net.Sockets;
using pririvia;

namespace Rebex.Net
{
	/// <summary>
	/// A socket that connects to the remote host the way its <see cref="Proxy"/> says.
	/// </summary>
	public class ProxySocket : ISocket
	{
		private readonly Proxy proxy;
		private shulg connection;
		private int timeout = -1;
		private int sendBufferSize;
		private int receiveBufferSize;

		internal ProxySocket(Proxy proxy)
		{
			this.proxy = proxy;
		}

		/// <summary>
		/// Gets or sets the send buffer size; 0 keeps the system default.
		/// </summary>
		public int SendBufferSize
		{
			get { return this.sendBufferSize; }
			set { this.sendBufferSize = value; }
		}

		/// <summary>
		/// Gets or sets the receive buffer size; 0 keeps the system default.
		/// </summary>
		public int ReceiveBufferSize
		{
			get { return this.receiveBufferSize; }
			set { this.receiveBufferSize = value; }
		}

		/// <inheritdoc />
		public int Timeout
		{
			get
			{
				return this.timeout;
			}
			set
			{
				this.timeout = value;
				ISocket socket = this.connection == null ? null : this.connection.Connection;
				if (socket != null)
				{
					socket.Timeout = value;
				}
			}
		}

		/// <inheritdoc />
		public bool Connected
		{
			get
			{
				ISocket socket = this.connection == null ? null : this.connection.Connection;
				return socket != null && socket.Connected;
			}
		}

		/// <inheritdoc />
		public EndPoint LocalEndPoint
		{
			get { return this.GetConnection().LocalEndPoint; }
		}

		/// <inheritdoc />
		public EndPoint RemoteEndPoint
		{
			get { return this.GetConnection().RemoteEndPoint; }
		}

		/// <summary>
		/// Returns the underlying socket, or null when the connection has none.
		/// </summary>
		public Socket GetBasicSocket()
		{
			INetSocketProvider provider = this.GetConnection() as INetSocketProvider;
			return provider == null ? null : provider.GetNetSocket();
		}

		/// <inheritdoc />
		public void Connect(EndPoint remoteEP)
		{
			if (remoteEP == null)
			{
				throw new ArgumentNullException("remoteEP");
			}
			if (this.connection != null)
			{
				throw new InvalidOperationException("Socket is already connected.");
			}
			shulg created = this.proxy.Create(this.timeout, remoteEP);
			created.banrh = this.sendBufferSize > 0 ? this.sendBufferSize : (int?)null;
			created.hofbg = this.receiveBufferSize > 0 ? this.receiveBufferSize : (int?)null;
			created.iffnd(remoteEP);
			this.connection = created;
		}

		/// <inheritdoc />
		public void Connect(string serverName, int serverPort)
		{
			Check.StringNotEmpty(serverName, "serverName");
			Check.Port(serverPort, "serverPort");
			this.Connect(new DnsEndPoint(serverName, serverPort));
		}

		/// <inheritdoc />
		public int Send(byte[] buffer, int offset, int size, SocketFlags socketFlags)
		{
			return this.GetConnection().Send(buffer, offset, size, socketFlags);
		}

		/// <inheritdoc />
		public int Receive(byte[] buffer, int offset, int size, SocketFlags socketFlags)
		{
			return this.GetConnection().Receive(buffer, offset, size, socketFlags);
		}

		/// <inheritdoc />
		public bool Poll(int microSeconds, SocketSelectMode mode)
		{
			return this.GetConnection().Poll(microSeconds, mode);
		}

		/// <inheritdoc />
		public void Shutdown(SocketShutdown how)
		{
			this.GetConnection().Shutdown(how);
		}

		/// <inheritdoc />
		public void Close()
		{
			shulg closed = this.connection;
			if (closed != null)
			{
				closed.gseca();
			}
		}

		private ISocket GetConnection()
		{
			ISocket socket = this.connection == null ? null : this.connection.Connection;
			if (socket == null)
			{
				throw new InvalidOperationException("Socket is not connected.");
			}
			return socket;
		}
	}
}
