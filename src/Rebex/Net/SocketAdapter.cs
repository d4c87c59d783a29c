using System;
using System.Net;
using System.Net.Sockets;

namespace Rebex.Net
{
	/// <summary>
	/// Adapts a <see cref="System.Net.Sockets.Socket"/> to <see cref="ISocket"/>.
	/// </summary>
	public class SocketAdapter : ISocket, ISocketExt, INetSocketProvider
	{
		private Socket socket;

		private int timeout = -1;

		/// <summary>
		/// Creates an adapter without an underlying socket; the socket is created when connecting.
		/// </summary>
		public SocketAdapter()
		{
		}

		/// <summary>
		/// Creates an adapter over the specified socket.
		/// </summary>
		/// <param name="socket">The socket to adapt.</param>
		public SocketAdapter(Socket socket)
		{
			if (socket == null)
			{
				throw new ArgumentNullException("socket");
			}
			this.socket = socket;
		}

		/// <summary>
		/// Gets the underlying socket, or <see langword="null"/> when it has not been created yet.
		/// </summary>
		public Socket Socket
		{
			get
			{
				return this.socket;
			}
		}

		Socket INetSocketProvider.GetNetSocket()
		{
			return this.socket;
		}

		internal void CreateSocket(AddressFamily addressFamily)
		{
			if (this.socket != null)
			{
				throw new InvalidOperationException("Socket has already been created.");
			}
			Socket created = new Socket(addressFamily, SocketType.Stream, ProtocolType.Tcp);
			this.socket = created;
			this.ApplyTimeout();
		}

		private Socket GetSocket()
		{
			if (this.socket == null)
			{
				throw new InvalidOperationException("Socket is not connected.");
			}
			return this.socket;
		}

		private void ApplyTimeout()
		{
			int value = this.timeout < 0 ? 0 : this.timeout;
			this.socket.ReceiveTimeout = value;
			this.socket.SendTimeout = value;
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
				if (this.socket != null)
				{
					this.ApplyTimeout();
				}
			}
		}

		/// <inheritdoc />
		public bool Connected
		{
			get
			{
				return this.socket != null && this.socket.Connected;
			}
		}

		/// <inheritdoc />
		public EndPoint LocalEndPoint
		{
			get
			{
				return this.socket == null ? null : this.socket.LocalEndPoint;
			}
		}

		/// <inheritdoc />
		public EndPoint RemoteEndPoint
		{
			get
			{
				return this.socket == null ? null : this.socket.RemoteEndPoint;
			}
		}

		/// <inheritdoc />
		public int Available
		{
			get
			{
				return this.GetSocket().Available;
			}
		}

		/// <inheritdoc />
		public void Connect(EndPoint remoteEP)
		{
			if (remoteEP == null)
			{
				throw new ArgumentNullException("remoteEP");
			}
			if (this.socket == null)
			{
				this.CreateSocket(remoteEP.AddressFamily);
			}
			this.socket.Connect(remoteEP);
		}

		/// <inheritdoc />
		public void Connect(string serverName, int serverPort)
		{
			Check.StringNotEmpty(serverName, "serverName");
			Check.Port(serverPort, "serverPort");
			IPEndPoint endPoint = DnsResolver.OnBeforeResolve(serverName, serverPort) ?? DnsResolver.OnAfterResolve(DnsResolver.GetHostEntry(serverName), serverPort);
			this.Connect(endPoint);
		}

		/// <inheritdoc />
		public IAsyncResult BeginConnect(EndPoint remoteEP, AsyncCallback callback, object state)
		{
			if (remoteEP == null)
			{
				throw new ArgumentNullException("remoteEP");
			}
			if (this.socket == null)
			{
				this.CreateSocket(remoteEP.AddressFamily);
			}
			return this.socket.BeginConnect(remoteEP, callback, state);
		}

		/// <inheritdoc />
		public IAsyncResult BeginConnect(string serverName, int serverPort, AsyncCallback callback, object state)
		{
			Check.StringNotEmpty(serverName, "serverName");
			Check.Port(serverPort, "serverPort");
			IPEndPoint endPoint = DnsResolver.OnBeforeResolve(serverName, serverPort) ?? DnsResolver.OnAfterResolve(DnsResolver.GetHostEntry(serverName), serverPort);
			return this.BeginConnect(endPoint, callback, state);
		}

		/// <inheritdoc />
		public void EndConnect(IAsyncResult asyncResult)
		{
			this.GetSocket().EndConnect(asyncResult);
		}

		/// <inheritdoc />
		public SocketState GetConnectionState()
		{
			if (this.socket == null || !this.socket.Connected)
			{
				return SocketState.NotConnected;
			}
			try
			{
				if (this.socket.Poll(0, SelectMode.SelectRead) && this.socket.Available == 0)
				{
					return SocketState.NotConnected;
				}
			}
			catch (SocketException)
			{
				return SocketState.NotConnected;
			}
			catch (ObjectDisposedException)
			{
				return SocketState.NotConnected;
			}
			return SocketState.Connected;
		}

		/// <inheritdoc />
		public int Send(byte[] buffer, int offset, int size, SocketFlags socketFlags)
		{
			return this.GetSocket().Send(buffer, offset, size, socketFlags);
		}

		/// <inheritdoc />
		public int Receive(byte[] buffer, int offset, int size, SocketFlags socketFlags)
		{
			return this.GetSocket().Receive(buffer, offset, size, socketFlags);
		}

		/// <inheritdoc />
		public bool Poll(int microSeconds, SocketSelectMode mode)
		{
			return this.GetSocket().Poll(microSeconds, (SelectMode)mode);
		}

		/// <inheritdoc />
		public void Shutdown(SocketShutdown how)
		{
			this.GetSocket().Shutdown(how);
		}

		/// <inheritdoc />
		public void Close()
		{
			if (this.socket != null)
			{
				this.socket.Close();
			}
		}
	}
}
