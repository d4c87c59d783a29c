using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Rebex.Net.Logging;
using Rebex.Security.Authentication;
using Rebex.Security.Certificates;

namespace Rebex.Net
{
	/// <summary>
	/// Base of the TLS/SSL client and server sockets.
	/// </summary>
	public abstract class TlsSocket : ISocket, ISocketExt, IDisposable
	{
		private TlsParameters parameters;

		private readonly ISocket socket;

		private bool ownsSocket;

		private readonly SslMode mode;

		private readonly pririvia.Logger logger;

		private readonly LogObserverCollection logObservers;

		private pririvia.TlsSocketImpl impl;

		private pririvia.Tls12Channel legacy;

		private int timeout;

		private bool closed;

		internal TlsSocket(ISocket socket, bool ownsSocket, SslMode mode)
		{
			if (socket == null)
			{
				throw new ArgumentNullException("socket");
			}
			this.socket = socket;
			this.ownsSocket = ownsSocket;
			this.mode = mode;
			this.logger = new pririvia.Logger(this.GetType());
			this.logObservers = new LogObserverCollection();
			this.timeout = pririvia.TlsSocketImpl.nsnyo;
		}

		/// <summary>
		/// Creates a TLS client socket over a connected socket.
		/// </summary>
		internal static TlsSocket FromClientSocket(ISocket socket, bool ownsSocket)
		{
			TlsSocket tls = new TlsClientSocket(socket);
			tls.ownsSocket = ownsSocket;
			return tls;
		}

		internal static TlsSocket mqbqd()
		{
			return new TlsClientSocket();
		}

		/// <summary>
		/// Gets or sets the TLS parameters of this socket.
		/// </summary>
		public TlsParameters Parameters
		{
			get
			{
				return this.GetParameters();
			}
			set
			{
				this.SetParameters(value);
			}
		}

		/// <summary>
		/// Gets the entity (client or server) this socket acts as.
		/// </summary>
		public TlsConnectionEnd Entity
		{
			get
			{
				return this.GetParameters().Entity;
			}
		}

		internal virtual void SetParameters(TlsParameters value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			this.parameters = value;
		}

		internal virtual TlsParameters GetParameters()
		{
			return this.parameters;
		}

		internal pririvia.Logger Logger
		{
			get { return this.logger; }
		}

		internal LogObserverCollection LogObserverCollection
		{
			get { return this.logObservers; }
		}

		/// <summary>
		/// Gets or sets the log writer.
		/// </summary>
		public ILogWriter LogWriter
		{
			get { return this.logger.Writer; }
			set { this.logger.Writer = value; }
		}

		/// <summary>
		/// The maximum early data size of the session (none).
		/// </summary>
		internal int? fvtku
		{
			get { return null; }
		}

		internal virtual void NegotiateTls(bool renegotiate)
		{
		}

		internal virtual LogWriterSource CreateLogWriter()
		{
			return LogWriterCreator.Create();
		}

		internal virtual void ConnectCore(EndPoint remoteEP)
		{
			this.socket.Connect(remoteEP);
		}

		internal virtual void ConnectCore(string serverName, int port)
		{
			this.socket.Connect(serverName, port);
		}

		internal virtual IAsyncResult BeginConnectCore(string serverName, int port, AsyncCallback callback, object state)
		{
			throw new NotSupportedException();
		}

		internal virtual IAsyncResult BeginConnectCore(EndPoint remoteEP, AsyncCallback callback, object state)
		{
			throw new NotSupportedException();
		}

		internal virtual void EndConnectCore(IAsyncResult asyncResult)
		{
			throw new NotSupportedException();
		}

		internal virtual void ListenCore()
		{
			throw new NotSupportedException();
		}

		internal virtual void AcceptCore()
		{
			throw new NotSupportedException();
		}

		internal virtual bool BlockAuthorityCheck(TlsParameters parameters)
		{
			return false;
		}

		internal void VerifyDisposed()
		{
			if (this.closed)
			{
				throw new ObjectDisposedException(this.GetType().Name);
			}
		}

		/// <summary>
		/// Negotiates a secure connection over the connected socket.
		/// </summary>
		public void Negotiate()
		{
			pririvia.TaskExtensions.WaitAndUnwrap(this.NegotiateAsync());
		}

		/// <summary>
		/// Negotiates a secure connection over the connected socket.
		/// </summary>
		public Task NegotiateAsync()
		{
			this.VerifyDisposed();
			if (this.impl != null || this.legacy != null)
			{
				throw new InvalidOperationException("Socket is already secured.");
			}
			this.NegotiateTls(false);
			if ((this.GetParameters().Version & TlsVersion.TLS13) == 0)
			{
				return this.NegotiateLegacyAsync(null, null);
			}
			if (this.Entity == TlsConnectionEnd.Server && (this.GetParameters().Version & (TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12)) != 0)
			{
				return this.NegotiateServerAsync();
			}
			return this.NegotiateTls13Async(new pririvia.SslTunnelChannel(this.socket));
		}

		/// <summary>
		/// A server that allows TLS 1.3 and older versions reads the ClientHello first: a client without TLS 1.3
		/// gets the TLS 1.2 engine, one with it the TLS 1.3 negotiation, which reads the ClientHello again.
		/// </summary>
		private async Task NegotiateServerAsync()
		{
			System.IO.MemoryStream records = new System.IO.MemoryStream();
			byte[] hello = await Task.Run(() => pririvia.Tls12Server.ReadClientHello(new pririvia.SocketStream(this.socket), records)).ConfigureAwait(false);
			if (!pririvia.Tls12Server.OffersTls13(hello))
			{
				await this.NegotiateLegacyAsync(hello, null).ConfigureAwait(false);
				return;
			}
			await this.NegotiateTls13Async(new pririvia.BufferedChannel(new pririvia.SslTunnelChannel(this.socket), new ArraySegment<byte>(records.ToArray()))).ConfigureAwait(false);
		}

		private Task NegotiateTls13Async(pririvia.ISocketChannel channel)
		{
			var options = new pririvia.uohnj();
			if (!this.ownsSocket)
			{
				// the channel below is not closed with the TLS channel: the socket stays its owner's
				var keepSocket = new pririvia.AtomicFlag();
				keepSocket.TrySet();
				channel = new pririvia.quivn(channel, keepSocket);
			}
			options.mdemm = channel;
			options.trbup = this.socket;
			options.zqrxe = pririvia.kbbwr.nfckk;
			options.fpihj = this;
			this.impl = new pririvia.TlsSocketImpl(options, this.logger);
			// the parameters NegotiateTls prepared for this negotiation (a subclass may keep its own copy)
			this.impl.hjtib = this.parameters ?? this.GetParameters();
			this.impl.Timeout = this.timeout;
			return this.NegotiateOrFallBackAsync();
		}

		/// <summary>
		/// Runs the TLS 1.3 negotiation; when the peer speaks TLS 1.2 or older, goes on with that engine from
		/// the ClientHello and the handshake bytes the TLS 1.3 attempt already exchanged.
		/// </summary>
		private async Task NegotiateOrFallBackAsync()
		{
			Rebex.Net.Tls13.Compatibility.Tls13DowngradeRequiredException downgrade;
			try
			{
				// a downgrade ends the TLS 1.3 negotiation with an error result that carries it
				pririvia.Tls13Result<TlsVersion> version = await this.impl.rpkae().ConfigureAwait(false);
				if (version.IsValue)
				{
					return;
				}
				Exception error = version.Error.nriii.oqxwy(null);
				downgrade = FindDowngrade(error);
				if (downgrade == null)
				{
					throw error ?? new TlsException("TLS 1.3 negotiation failed.");
				}
			}
			catch (Exception ex) when (FindDowngrade(ex) != null)
			{
				downgrade = FindDowngrade(ex);
			}
			this.impl = null;
			await this.NegotiateLegacyAsync(downgrade.ClientHelloRawData.ToArray(), downgrade.ReplayReceivedData.ToArray()).ConfigureAwait(false);
		}

		private static Rebex.Net.Tls13.Compatibility.Tls13DowngradeRequiredException FindDowngrade(Exception ex)
		{
			for (; ex != null; ex = ex is AggregateException ? ((AggregateException)ex).InnerExceptions[0] : ex.InnerException)
			{
				if (ex is Rebex.Net.Tls13.Compatibility.Tls13DowngradeRequiredException)
				{
					return (Rebex.Net.Tls13.Compatibility.Tls13DowngradeRequiredException)ex;
				}
			}
			return null;
		}

		/// <summary>
		/// Negotiates TLS 1.2 or older over the socket, going on from a ClientHello already exchanged when given.
		/// </summary>
		private Task NegotiateLegacyAsync(byte[] hello, byte[] received)
		{
			System.IO.Stream stream = new pririvia.SocketStream(this.socket);
			this.socket.Timeout = this.timeout;
			TlsParameters negotiated = this.parameters ?? this.GetParameters();
			if (this.Entity == TlsConnectionEnd.Server)
			{
				this.legacy = new pririvia.Tls12Server(stream, negotiated, this, hello);
			}
			else
			{
				this.legacy = new pririvia.Tls12Client(stream, negotiated, this, hello, received);
			}
			return Task.Run(() => this.legacy.Negotiate());
		}

		/// <summary>
		/// Gets the cipher agreed by the negotiation.
		/// </summary>
		public TlsCipher Cipher
		{
			get { return this.legacy != null ? this.legacy.Cipher : this.impl == null ? TlsCipher.None : this.impl.awhqm; }
		}

		/// <summary>
		/// Gets the TLS session, which can be given to another socket's parameters for resumption.
		/// </summary>
		public TlsSession Session
		{
			get { return this.legacy != null ? this.legacy.Session : this.impl == null ? null : this.impl.fquoz; }
		}

		/// <summary>
		/// Gets the application protocol agreed through ALPN, or null.
		/// </summary>
		public string ApplicationProtocol
		{
			get { return this.legacy != null ? this.legacy.ApplicationProtocol : this.impl == null ? null : this.impl.mobtw; }
		}

		/// <summary>
		/// Gets the peer's certificate chain.
		/// </summary>
		public CertificateChain RemoteCertificate
		{
			get { return this.legacy != null ? this.legacy.RemoteCertificateChain : this.impl == null ? null : this.impl.nayun; }
		}

		/// <summary>
		/// Whether the socket carries data without TLS (not negotiated), so it has no channel binding.
		/// </summary>
		internal bool ExplicitActivation
		{
			get { return !this.IsSecure; }
		}

		/// <summary>
		/// Gets whether the connection is secured.
		/// </summary>
		public bool IsSecure
		{
			get { return this.legacy != null ? this.legacy.Cipher != TlsCipher.None : this.impl != null && this.impl.ovyud; }
		}

		/// <summary>
		/// Gets the channel binding of the secured connection.
		/// </summary>
		public ChannelBinding GetChannelBinding(ChannelBindingType bindingType)
		{
			if (this.impl == null)
			{
				return null;
			}
			return this.impl.GetChannelBinding(bindingType);
		}

		/// <summary>
		/// Gets or sets the timeout in milliseconds.
		/// </summary>
		public int Timeout
		{
			get
			{
				return this.timeout;
			}
			set
			{
				this.timeout = value;
				if (this.impl != null)
				{
					this.impl.Timeout = value;
				}
				else
				{
					this.socket.Timeout = value;
				}
			}
		}

		/// <summary>
		/// Gets whether the socket is connected.
		/// </summary>
		public bool Connected
		{
			get { return !this.closed && this.socket.Connected; }
		}

		/// <summary>
		/// Gets the local endpoint.
		/// </summary>
		public EndPoint LocalEndPoint
		{
			get { return this.socket.LocalEndPoint; }
		}

		/// <summary>
		/// Gets the remote endpoint.
		/// </summary>
		public EndPoint RemoteEndPoint
		{
			get { return this.socket.RemoteEndPoint; }
		}

		/// <summary>
		/// Gets the number of bytes that can be received without waiting.
		/// </summary>
		public int Available
		{
			get
			{
				if (this.legacy != null && this.legacy.Buffered > 0)
				{
					return this.legacy.Buffered;
				}
				if (this.impl != null)
				{
					return this.impl.Available;
				}
				var ext = this.socket as ISocketExt;
				return ext == null ? 0 : ext.Available;
			}
		}

		void ISocket.Connect(EndPoint remoteEP)
		{
			this.ConnectCore(remoteEP);
		}

		void ISocket.Connect(string serverName, int serverPort)
		{
			this.ConnectCore(serverName, serverPort);
		}

		IAsyncResult ISocketExt.BeginConnect(EndPoint remoteEP, AsyncCallback callback, object state)
		{
			return this.BeginConnectCore(remoteEP, callback, state);
		}

		IAsyncResult ISocketExt.BeginConnect(string serverName, int serverPort, AsyncCallback callback, object state)
		{
			return this.BeginConnectCore(serverName, serverPort, callback, state);
		}

		void ISocketExt.EndConnect(IAsyncResult asyncResult)
		{
			this.EndConnectCore(asyncResult);
		}

		SocketState ISocketExt.GetConnectionState()
		{
			if (this.impl != null)
			{
				return this.impl.GetConnectionState();
			}
			return pririvia.NetUtil.GetSocketState(this.socket);
		}

		/// <summary>
		/// Sends data; over TLS once negotiated.
		/// </summary>
		public int Send(byte[] buffer, int offset, int size)
		{
			return this.Send(buffer, offset, size, SocketFlags.None);
		}

		/// <summary>
		/// Sends data; over TLS once negotiated.
		/// </summary>
		public int Send(byte[] buffer, int offset, int size, SocketFlags socketFlags)
		{
			this.VerifyDisposed();
			if (this.legacy != null)
			{
				this.legacy.Send(buffer, offset, size);
				return size;
			}
			if (this.impl != null)
			{
				return this.impl.Send(buffer, offset, size, socketFlags);
			}
			return this.socket.Send(buffer, offset, size, socketFlags);
		}

		/// <summary>
		/// Receives data; over TLS once negotiated. Returns 0 at the end of the data.
		/// </summary>
		public int Receive(byte[] buffer, int offset, int size)
		{
			return this.Receive(buffer, offset, size, SocketFlags.None);
		}

		/// <summary>
		/// Receives data; over TLS once negotiated. Returns 0 at the end of the data.
		/// </summary>
		public int Receive(byte[] buffer, int offset, int size, SocketFlags socketFlags)
		{
			this.VerifyDisposed();
			if (this.legacy != null)
			{
				return this.legacy.Receive(buffer, offset, size);
			}
			if (this.impl != null)
			{
				return this.impl.Receive(buffer, offset, size, socketFlags);
			}
			return this.socket.Receive(buffer, offset, size, socketFlags);
		}

		/// <summary>
		/// Sends data asynchronously; over TLS once negotiated.
		/// </summary>
		public Task<int> SendAsync(ArraySegment<byte> buffer)
		{
			this.VerifyDisposed();
			if (this.legacy != null)
			{
				return Task.Run(() => this.Send(buffer.Array, buffer.Offset, buffer.Count));
			}
			if (this.impl == null)
			{
				return Task.FromResult(this.socket.Send(buffer.Array, buffer.Offset, buffer.Count, SocketFlags.None));
			}
			return this.impl.SendAsync(buffer);
		}

		/// <summary>
		/// Receives data asynchronously; over TLS once negotiated.
		/// </summary>
		public Task<int> ReceiveAsync(ArraySegment<byte> buffer)
		{
			this.VerifyDisposed();
			if (this.legacy != null)
			{
				return Task.Run(() => this.legacy.Receive(buffer.Array, buffer.Offset, buffer.Count));
			}
			if (this.impl == null)
			{
				return Task.FromResult(this.socket.Receive(buffer.Array, buffer.Offset, buffer.Count, SocketFlags.None));
			}
			return this.impl.ReceiveAsync(buffer);
		}

		/// <summary>
		/// Determines the status of the socket.
		/// </summary>
		public bool Poll(int microSeconds, SocketSelectMode mode)
		{
			this.VerifyDisposed();
			if (this.legacy != null && mode == SocketSelectMode.SelectRead && this.legacy.Buffered > 0)
			{
				return true;
			}
			if (this.impl != null)
			{
				return this.impl.Poll(microSeconds, mode);
			}
			return this.socket.Poll(microSeconds, mode);
		}

		/// <summary>
		/// Disables sends or receives; shutting down sending sends close_notify once negotiated.
		/// </summary>
		public void Shutdown(SocketShutdown how)
		{
			if (this.legacy != null && how != SocketShutdown.Receive)
			{
				this.legacy.Close();
			}
			if (this.impl != null)
			{
				this.impl.Shutdown(how);
				return;
			}
			this.socket.Shutdown(how);
		}

		/// <summary>
		/// Closes the connection; once negotiated, sends close_notify first.
		/// </summary>
		public void Close()
		{
			if (this.closed)
			{
				return;
			}
			this.closed = true;
			if (this.legacy != null)
			{
				try
				{
					this.legacy.Dispose();
				}
				finally
				{
					if (this.ownsSocket)
					{
						this.socket.Close();
					}
				}
			}
			else if (this.impl != null)
			{
				try
				{
					this.impl.Close();
				}
				finally
				{
					if (this.ownsSocket)
					{
						this.socket.Close();
					}
				}
			}
			else if (this.ownsSocket)
			{
				this.socket.Close();
			}
		}

		/// <summary>
		/// Closes the connection; once negotiated, sends close_notify first.
		/// </summary>
		public Task CloseAsync()
		{
			this.Close();
			return Task.CompletedTask;
		}

		/// <summary>
		/// Closes the connection.
		/// </summary>
		public void Dispose()
		{
			this.Close();
		}
	}
}
