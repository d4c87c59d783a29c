using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Rebex.IO;
using Rebex.Net.Logging;
using AsyncOps = pririvia.TaskHelper;
using StringUtility = pririvia.StringUtil;

namespace Rebex.Net
{
	/// <summary>
	/// Transparent TCP client socket wrapper with async TLS ability (client).
	/// </summary>
	public class TlsClientSocket : TlsSocket, ITlsSocketInternal
	{
		/// <summary>
		/// The name of this entity used in logging.
		/// </summary>
		private const string TlsClientSocketName = nameof(TlsClientSocket);

		private const string ConnectAsyncNotSupported = "ConnectAsync method is not supported.";
		private const string ConnectNotSupported = "Connect method is not supported.";
		private const string AlreadyConnected = "Socket is already connected.";
		private const string InvalidConnectOnlyDnsAndIP = "Only IP and DNS endpoints are supported.";
		private readonly ISocket socket;
		private TlsParameters tlsParameters;
		private readonly SslSettings tlsSettings;

		private string resolvedServerName;
		private pririvia.Optional<LogWriterHandle> logWriterHandle;
		private EventHandler<SslCertificateValidationEventArgs> validatingCertificate;

		private static readonly Func<IAsyncResult, pririvia.VoidResult> endSocketConnect = EndSocketConnect;

		/// <summary>
		/// Creates an unconnected TCP socket.
		/// </summary>
		public TlsClientSocket()
			: this(new SocketAdapter())
		{
		}

		/// <summary>
		/// Creates a TCP wrapper around a socket.
		/// </summary>
		/// <param name="socket">The underlying socket.</param>
		public TlsClientSocket(System.Net.Sockets.Socket socket)
			: this(new SocketAdapter(socket))
		{
		}

		internal TlsClientSocket(ISocket socket)
			: base(socket, true, SslMode.Client)
		{
			this.socket = socket;

			this.tlsParameters = new TlsParameters
			{
				Version = TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12 | TlsVersion.TLS13,
			};

			this.tlsSettings = new SocketSettings();
		}

		internal override void SetParameters(TlsParameters value)
		{
			if (value == null)
			{
				throw new ArgumentNullException(nameof(value));
			}

			this.tlsParameters = value;
		}

		internal override TlsParameters GetParameters()
		{
			return this.tlsParameters;
		}

		internal override void NegotiateTls(bool renegotiate)
		{
			if (renegotiate)
			{
				this.Logger.Write(LogLevel.Info, "TLS", "Starting TLS renegotiation.");
			}
			else
			{
				this.CreateLogger();
				var parameters = this.tlsParameters.Clone();
				if (parameters.Entity != TlsConnectionEnd.Client)
				{
					throw new TlsException("TlsClientSocket only supports client-side TLS.");
				}

				// SSLv3 is not recommended (RFC 7568)
				if (parameters.Version.HasFlag(TlsVersion.SSL30) && !parameters.AllowDeprecatedVersions)
				{
					throw new TlsException("SSL 3.0 has been deprecated by RFC 7568 and is prohibited by default. Use AllowDeprecatedVersions setting to override this.");
				}

				parameters.CertificateVerifier = new DefaultCertificateValidator(this, parameters.CertificateVerifier);

				if (StringUtility.IsNullOrEmpty(parameters.CommonName))
				{
					parameters.CommonName = this.resolvedServerName;
				}

				this.Logger.Write(LogLevel.Info, "TLS", "Starting TLS negotiation.");
				base.SetParameters(parameters);
			}
		}

		internal override LogWriterSource CreateLogWriter()
		{
			return LogWriterCreator.Create();
		}

		private void CreateLogger()
		{
			var logWriterSource = this.CreateLogWriter();
			if (this.logWriterHandle.HasValue)
			{
				return;
			}

			LogWriterHandle handle;
			try
			{
				handle = LogWriterRegistry.Register(logWriterSource);
				this.logWriterHandle = handle;
			}
			catch (LoggingException e)
			{
				this.Logger.Write(LogLevel.Error, "Info", e.Message);
				throw new TlsException(e.Message);
			}

			LogWriterBase.SwapWriters(
				this.LogWriter,
				logWriterSource,
				handle,
				this.GetType(),
				LogObserverCollection);
		}

		/// <inheritdoc />
		/// <exception cref="ObjectDisposedException">Socket is closed.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="remoteEP"/> is <see langword="null" />.</exception>
		/// <exception cref="InvalidOperationException">Socket is already connected or <see cref="Socket"/> is not <see cref="System.Net.Sockets.Socket"/>.</exception>
		public async Task ConnectAsync(EndPoint remoteEP)
		{
			this.VerifyDisposed();

			if (remoteEP == null)
			{
				throw new ArgumentNullException(nameof(remoteEP));
			}

			if (this.socket.Connected)
			{
				throw new InvalidOperationException(AlreadyConnected);
			}

			string host;
			int port;

			var ipe = remoteEP as IPEndPoint;
			if (ipe != null)
			{
				host = ipe.Address.ToString();
				port = ipe.Port;
				this.CreateLogger();
			}
			else
			{
				var dnse = remoteEP as DnsEndPoint;
				if (dnse == null)
				{
					throw new InvalidOperationException(InvalidConnectOnlyDnsAndIP);
				}

				host = dnse.Host;
				port = dnse.Port;
				ipe = DnsResolver.OnBeforeResolve(host, port);
				this.CreateLogger();

				if (ipe == null)
				{
					this.Logger.WriteFormat(LogLevel.Info, "Info", "Resolving '{0}'.", host);
					var hostEntry = await AsyncOps.FromAsync(callback => DnsResolver.BeginGetHostEntry(host, callback), DnsResolver.EndGetHostEntry).ConfigureAwait(false);
					ipe = DnsResolver.OnAfterResolve(hostEntry, port);
				}
			}

			var socket = this.socket as SocketAdapter;
			if (socket == null)
			{
				throw new InvalidOperationException(ConnectAsyncNotSupported);
			}

			this.Logger.WriteFormat(LogLevel.Info, "Info", "Connecting to {0}:{1} using {2}.", ipe.Address, port, TlsClientSocketName);

			var socketNet = socket.Socket;
			if (socketNet == null)
			{
				// if the actual Socket is not defined yet, try to create it
				socket.CreateSocket(ipe.AddressFamily);
			}

			socketNet = socket.Socket;
			if (socketNet == null)
			{
				throw new InvalidOperationException(ConnectAsyncNotSupported);
			}

			await AsyncOps.FromAsync(callback => socketNet.BeginConnect(ipe, callback, socketNet), endSocketConnect).ConfigureAwait(false);

			this.resolvedServerName = host;
			this.Logger.WriteFormat(LogLevel.Debug, "Info", "Connection established (socket #{0:X}).", socketNet.GetHashCode());
		}

		/// <inheritdoc />
		/// <exception cref="ObjectDisposedException">Socket is closed.</exception>
		/// <exception cref="ArgumentException"><paramref name="serverName"/> is <see langword="null" /> or <see cref="String.Empty"/>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="port"/> is less than 0 or greater than 65,535.</exception>
		/// <exception cref="InvalidOperationException">Socket is already connected or <see cref="Socket"/> is not <see cref="System.Net.Sockets.Socket"/>.</exception>
		public async Task ConnectAsync(string serverName, int port)
		{
			this.VerifyDisposed();

			Check.StringNotEmpty(serverName, nameof(serverName));
			Check.Port(port, nameof(port));

			var dnse = new DnsEndPoint(serverName, port);
			await this.ConnectAsync(dnse).ConfigureAwait(false);
		}

		/// <summary>
		/// Begins an asynchronous request for a remote host connection.
		/// </summary>
		/// <param name="remoteEP">An EndPoint that represents the remote device.</param>
		/// <param name="callback">The AsyncCallback delegate.</param>
		/// <param name="state">An object containing state information for this request.</param>
		/// <returns>An IAsyncResult that references the asynchronous creation of the Socket.</returns>
		/// <exception cref="ObjectDisposedException">Socket is closed.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="remoteEP"/> is <see langword="null" />.</exception>
		/// <exception cref="InvalidOperationException">Socket is already connected or <see cref="Socket"/> is not <see cref="System.Net.Sockets.Socket"/>.</exception>
		public IAsyncResult BeginConnect(EndPoint remoteEP, AsyncCallback callback, object state)
		{
			return this.BeginConnectCore(remoteEP, callback, state);
		}

		/// <summary>
		/// Begins an asynchronous request for a remote host connection.
		/// </summary>
		/// <param name="serverName">The name of the remote host.</param>
		/// <param name="port"> The port number of the remote host.</param>
		/// <param name="callback">The AsyncCallback delegate.</param>
		/// <param name="state">An object containing state information for this request.</param>
		/// <returns>An IAsyncResult that references the asynchronous creation of the Socket.</returns>
		/// <exception cref="ObjectDisposedException">Socket is closed.</exception>
		/// <exception cref="ArgumentException"><paramref name="serverName"/> is <see langword="null" /> or <see cref="String.Empty"/>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="port"/> is less than 0 or greater than 65,535.</exception>
		/// <exception cref="InvalidOperationException">Socket is already connected or <see cref="Socket"/> is not <see cref="System.Net.Sockets.Socket"/>.</exception>
		public IAsyncResult BeginConnect(string serverName, int port, AsyncCallback callback, object state)
		{
			return this.BeginConnectCore(serverName, port, callback, state);
		}

		/// <summary>
		/// Ends a pending asynchronous connection request.
		/// </summary>
		/// <param name="asyncResult">An IAsyncResult object returned by a call to <see cref="TlsClientSocket.BeginConnect(string,int,System.AsyncCallback,object)"/>.</param>
		/// <exception cref="ObjectDisposedException">Socket is closed.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="asyncResult"/> is a null reference.</exception>
		/// <exception cref="InvalidOperationException">Socket is already connected or <see cref="Socket"/> is not <see cref="System.Net.Sockets.Socket"/>.</exception>
		public void EndConnect(IAsyncResult asyncResult)
		{
			this.EndConnectCore(asyncResult);
		}

		/// <inheritdoc />
		/// <exception cref="ObjectDisposedException">Socket is closed.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="remoteEP"/> is <see langword="null" />.</exception>
		/// <exception cref="InvalidOperationException">Socket is already connected or <see cref="Socket"/> is not <see cref="System.Net.Sockets.Socket"/>.</exception>
		public void Connect(EndPoint remoteEP)
		{
			this.ConnectCore(remoteEP);
		}

		internal override void ConnectCore(EndPoint remoteEP)
		{
			this.VerifyDisposed();

			if (remoteEP == null)
			{
				throw new ArgumentNullException(nameof(remoteEP));
			}

			if (this.socket.Connected)
			{
				throw new InvalidOperationException(AlreadyConnected);
			}

			string host;
			int port;

			var ipe = remoteEP as IPEndPoint;
			if (ipe != null)
			{
				host = ipe.Address.ToString();
				port = ipe.Port;
				this.CreateLogger();
			}
			else
			{
				var dnse = remoteEP as DnsEndPoint;
				if (dnse == null)
				{
					throw new InvalidOperationException(InvalidConnectOnlyDnsAndIP);
				}

				host = dnse.Host;
				port = dnse.Port;
				ipe = DnsResolver.OnBeforeResolve(host, port);
				this.CreateLogger();

				if (ipe == null)
				{
					this.Logger.WriteFormat(LogLevel.Info, "Info", "Resolving '{0}'.", host);
					ipe = DnsResolver.OnAfterResolve(DnsResolver.GetHostEntry(host), port);
				}
			}

			this.Logger.WriteFormat(LogLevel.Info, "Info", "Connecting to {0}:{1} using {2}.", ipe.Address, port, TlsClientSocketName);

			var socket = this.socket as SocketAdapter;
			if (socket == null)
			{
				throw new InvalidOperationException(ConnectNotSupported);
			}

			var socketNet = socket.Socket;
			if (socketNet == null)
			{
				// if the actual Socket is not defined yet, try to create it
				socket.CreateSocket(ipe.AddressFamily);
			}

			socketNet = socket.Socket;
			if (socketNet == null)
			{
				throw new InvalidOperationException(ConnectNotSupported);
			}

			socketNet.Connect(ipe);

			this.resolvedServerName = host;
			this.Logger.WriteFormat(LogLevel.Debug, "Info", "Connection established (socket #{0:X}).", socketNet.GetHashCode());
		}

		/// <inheritdoc />
		/// <exception cref="ObjectDisposedException">Socket is closed.</exception>
		/// <exception cref="ArgumentException"><paramref name="serverName"/> is <see langword="null" /> or <see cref="String.Empty"/>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="port"/> is less than 0 or greater than 65,535.</exception>
		/// <exception cref="InvalidOperationException">Socket is already connected or <see cref="Socket"/> is not <see cref="System.Net.Sockets.Socket"/>.</exception>
		public void Connect(string serverName, int port)
		{
			this.ConnectCore(serverName, port);
		}

		internal override void ConnectCore(string serverName, int port)
		{
			this.VerifyDisposed();

			Check.StringNotEmpty(serverName, nameof(serverName));
			Check.Port(port, nameof(port));

			var dnse = new DnsEndPoint(serverName, port);
			this.Connect(dnse);
		}

		internal override IAsyncResult BeginConnectCore(string serverName, int port, AsyncCallback callback, object state)
		{
			Task task = this.ConnectAsync(serverName, port);
			return HttpLib.AsyncTask.ToAsyncResult(callback, state, task);
		}

		internal override IAsyncResult BeginConnectCore(EndPoint remoteEP, AsyncCallback callback, object state)
		{
			Task task = this.ConnectAsync(remoteEP);
			return HttpLib.AsyncTask.ToAsyncResult(callback, state, task);
		}

		internal override void EndConnectCore(IAsyncResult asyncResult)
		{
			HttpLib.AsyncTask.ExtractResult(asyncResult);
		}

		internal override bool BlockAuthorityCheck(TlsParameters parameters)
		{
			return parameters.Version.HasFlag(TlsVersion.TLS13);
		}

		private static pririvia.VoidResult EndSocketConnect(IAsyncResult asyncResult)
		{
			((System.Net.Sockets.Socket)asyncResult.AsyncState).EndConnect(asyncResult);
			return pririvia.VoidResult.tayck;
		}

		/// <summary>
		/// Occurs when certificate validation is in progress.
		/// </summary>
		public event EventHandler<SslCertificateValidationEventArgs> ValidatingCertificate
		{
			add
			{
				EventHandler<SslCertificateValidationEventArgs> current = this.validatingCertificate;
				EventHandler<SslCertificateValidationEventArgs> original;
				do
				{
					original = current;
					var combined = (EventHandler<SslCertificateValidationEventArgs>)Delegate.Combine(original, value);
					current = Interlocked.CompareExchange(ref this.validatingCertificate, combined, original);
				}
				while (current != original);
			}
			remove
			{
				EventHandler<SslCertificateValidationEventArgs> current = this.validatingCertificate;
				EventHandler<SslCertificateValidationEventArgs> original;
				do
				{
					original = current;
					var removed = (EventHandler<SslCertificateValidationEventArgs>)Delegate.Remove(original, value);
					current = Interlocked.CompareExchange(ref this.validatingCertificate, removed, original);
				}
				while (current != original);
			}
		}

		bool ITlsSocketInternal.HasValidatingCertificateSubscription
		{
			get { return this.validatingCertificate != null; }
		}

		void ITlsSocketInternal.OnValidatingCertificate(SslCertificateValidationEventArgs e)
		{
			EventHandler<SslCertificateValidationEventArgs> handler = this.validatingCertificate;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		SslSettings ITlsSocketInternal.TlsSettings => this.tlsSettings;

		/// <summary>
		/// Don't support TLS settings.
		/// </summary>
		private class SocketSettings : SslSettings
		{
			internal override ClientCertificateDataProvider GetClientCertificateDataProvider()
			{
				return null;
			}
		}
	}
}
