/*
 * Opens the network connection for an HTTP session. It can build a base URI from host, port and
 * scheme. It creates and connects a socket, either directly for a plain no-proxy factory or
 * through the configured socket factory. It negotiates TLS on top when SSL is enabled and wraps
 * the result in a channel for the base connector. The last socket and cipher are kept in fields,
 * so SSPI channel binding and silent-close toggling can reach the TLS layer later. Socket and TLS
 * exceptions are mapped to HttpException statuses, and certificate-related TLS alerts become trust
 * failures that are not continuable.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Rebex;
using Rebex.IO;
using Rebex.Net;
using Rebex.Security.Authentication;
using Rebex.Security.Cryptography;
using NetSocket = System.Net.Sockets.Socket;
using HttpInternal;
using pririvia;
using IHttpChannel = pririvia.ISocketChannel;
using IChannelControl = pririvia.gjvnh;
using ConnectionChannel = pririvia.ClientToServerChannel;
using NetSocketChannelAdapter = pririvia.CommunicationChannel;
using RebexISocketChannelAdapter = pririvia.SslTunnelChannel;

namespace Rebex.Net
{
	internal class HttpSessionHttpConnector : HttpSessionConnector
	{
		public const string ProtocolString = "http/1.1";

		/// <summary>
		/// Socket from the latest successful CreateSocketAsync; TlsSocket reads it, so that
		/// property is null before connecting or when the socket is not a TlsSocket.
		/// </summary>
		private ISocket socket;
		/// <summary>
		/// Set on each connect: the negotiated cipher, TlsCipher.None when SecureSocketAsync
		/// returns a non-TLS socket, or null when SSL is disabled.
		/// </summary>
		private TlsCipher tlsCipher;

		protected ISocketFactory SocketFactory { get; private set; }
		public TlsParameters TlsParameters { get; set; }
		public bool SecureChannelBindings { get; set; }

		public TlsSocket TlsSocket { get { return this.socket as TlsSocket; } }
		public TlsCipher TlsCipher { get { return this.tlsCipher; } }

		public SecureChannelContext SecureChannelContext { get; set; }

		/// <summary>
		/// Only values above zero are applied; a null value compares as not greater than zero, so
		/// null and zero both leave the socket's own default.
		/// </summary>
		public int? ReceiveBufferSize { get; set; }
		public int? SendBufferSize { get; set; }

		#region Construction & Destruction

		private static Uri DeduceBaseUri(string host, int port, bool https)
		{
			if (string.IsNullOrEmpty(host))
			{
				throw new ArgumentException("Hostname cannot be empty.", nameof(host));
			}
			if (port <= 0 || port > 65535)
			{
				throw ExceptionHelper.InternalAddArgumentOutOfRangeExceptionWithMessageAndParamName(nameof(port), port, "Port is out of range of valid values.");
			}

			try
			{
				return new Uri(StringUtil.Format("http{0}://{1}:{2}/", https ? "s" : "", host, port));
			}
			catch (UriFormatException)
			{
				throw new ArgumentException("Hostname is invalid.", nameof(host));
			}
		}

		public HttpSessionHttpConnector(string host, int port, bool https, ISocketFactory socketFactory)
			: this(DeduceBaseUri(host, port, https), socketFactory)
		{
		}

		public HttpSessionHttpConnector(Uri serverUrl, ISocketFactory socketFactory = null)
			: base(serverUrl)
		{
			// A null factory becomes a default Proxy, which CreateSocketAsync treats as a direct
			// connection when its ProxyType is None.
			SocketFactory = CreateSocketFactory(socketFactory);
		}

		/// <summary>
		/// Creates default or custom socket factory.
		/// </summary>
		protected virtual ISocketFactory CreateSocketFactory(ISocketFactory socketFactory)
		{
			return socketFactory ?? new Proxy();
		}

		/// <summary>
		/// Tries to establish SSL connection on open socket and returns SSL-secured connection.
		/// </summary>
		protected virtual async Task<ISocket> SecureSocketAsync(ISocket socket)
		{
			// Session timeout, log writer and TLS parameters are copied before negotiating, and a
			// negotiation failure propagates out of the await. Overrides may return a non-TLS
			// socket, which CreateSocketAsync handles.
			var tls = TlsSocket.FromClientSocket(socket, true);
			tls.Timeout = Timeout;
			tls.LogWriter = this.LogWriter;
			tls.Parameters = TlsParameters;
			await tls.NegotiateAsync().ConfigureAwait(false);
			return tls;
		}

		/// <summary>
		/// Tries to create and connect client socket.
		/// </summary>
		private async Task<ISocket> CreateSocketAsync()
		{
			// create a new client socket, initialize and connect
			ISocket socket;

			var proxy = SocketFactory as Proxy;
			// The direct path is taken only for exactly the Proxy type with no proxy, so a derived
			// Proxy type always goes through CreateSocket.
			if (proxy != null && proxy.ProxyType == ProxyType.None && proxy.GetType() == typeof(Proxy))
			{
				var endPoint = new DnsEndPoint(this.Hostname, this.Port);
				// The cast throws InvalidCastException if Create returns any other socket type.
				var ds = (DirectSocket)proxy.Create(Timeout, endPoint);
				if (this.SendBufferSize > 0)
					ds.SendBufferSize = this.SendBufferSize;
				if (this.ReceiveBufferSize > 0)
					ds.ReceiveBufferSize = this.ReceiveBufferSize;
				await ds.ConnectAsync(endPoint).ConfigureAwait(false);
				// The detached socket is what the rest of the connection uses, so the timeout is
				// applied to it after detaching.
				socket = ds.DetachSocket();
				socket.Timeout = Timeout;
			}
			else
			{
				socket = SocketFactory.CreateSocket();
				socket.Timeout = Timeout;
				var internalSocket = socket as ProxySocket;
				if (internalSocket != null)
				{
					if (this.SendBufferSize > 0)
						internalSocket.SendBufferSize = this.SendBufferSize.Value;
					if (this.ReceiveBufferSize > 0)
						internalSocket.ReceiveBufferSize = this.ReceiveBufferSize.Value;
				}

				// This path connects with the synchronous Connect call rather than an awaited one.
				socket.Connect(Hostname, Port);
			}

			if (EnableSSL)
			{
				if (this.LogWriter.ShouldLog(LogLevel.Debug))
					this.LogDebug("HTTP", "Creating TlsSocket.");

				// switch to a secure connection using SSL
				socket = await SecureSocketAsync(socket).ConfigureAwait(false);
				var ssl = socket as TlsSocket;
				if (ssl != null)
					tlsCipher = ssl.Cipher;
				else
					tlsCipher = TlsCipher.None;
			}
			else
			{
				tlsCipher = null;
			}

			// Stored only after TLS negotiation succeeds; if connecting or negotiating throws, the
			// field keeps its previous socket.
			this.socket = socket;
			return socket;
		}

		/// <summary>
		/// Creates raw TCP connection to server or a proxy,
		/// and wraps it into a connection channel.
		/// </summary>
		protected override async Task<Tuple<IHttpChannel, IChannelControl>> ConnectAsync()
		{
			var socket = await CreateSocketAsync().ConfigureAwait(false);
			// Channel choice, in order: the socket itself if it is already a channel; else an
			// adapter over the raw System socket, got from INetSocketProvider or from exactly the
			// ProxySocket type; else an adapter wrapping the ISocket.
			var channel = socket as IHttpChannel;
			if (channel == null)
			{
				NetSocket basicSocket = null;
				var provider = socket as INetSocketProvider;
				if (provider != null)
					basicSocket = provider.GetNetSocket();
				else if (socket.GetType() == typeof(ProxySocket))
					basicSocket = ((ProxySocket)socket).GetBasicSocket();

				if (basicSocket != null)
				{
					this.LogDebug("HTTP", "Creating NetSocketToChannelAdapter.");
					channel = new NetSocketChannelAdapter(basicSocket);
				}
				else
				{
					this.LogDebug("HTTP", "Creating RebexISocketToChannelAdapter.");
					channel = new RebexISocketChannelAdapter(socket);
				}
			}

			var connection = new ConnectionChannel(channel);
			// The same ConnectionChannel object serves as both the channel and its control.
			return new Tuple<IHttpChannel, IChannelControl>(connection, connection);
		}

		/// <summary>
		/// Does nothing without a channel, or when no TlsSocket is found either directly or inside
		/// a socket container.
		/// </summary>
		public override void AllowResponseWithoutContentLength(bool value)
		{
			var c = this.Channel;
			if (c == null)
				return;

			var socket = c.NetworkConnection as TlsSocket;
			if (socket == null)
			{
				var container = c.NetworkConnection as ISocketContainer;
				if (container != null)
					socket = container.GetSocket<TlsSocket>();
			}
			if (socket == null)
				return;

			// AllowSilentCloseOverride, when it has a value, wins over the argument, and the flag
			// is changed on the live socket's parameters.
			value = AllowSilentCloseOverride.GetValueOrDefault(value);
			if (value == true)
			{
				socket.Parameters.Options |= TlsOptions.AllowSilentClose;
			}
			else
			{
				socket.Parameters.Options &= ~TlsOptions.AllowSilentClose;
			}
		}

		/// <summary>
		/// Only the six certificate-related alert descriptions count; a null alert or any other
		/// description returns false.
		/// </summary>
		private static bool IsTlsAlertError(TlsException exception)
		{
			var tlsAlert = exception.Alert;
			if (tlsAlert != null)
			{
				switch (tlsAlert.Description)
				{
					case TlsAlertDescription.BadCertificate:
					case TlsAlertDescription.UnsupportedCertificate:
					case TlsAlertDescription.CertificateRevoked:
					case TlsAlertDescription.CertificateExpired:
					case TlsAlertDescription.CertificateUnknown:
					case TlsAlertDescription.UnknownCA:
						return true;
				}
			}

			return false;
		}

		public override bool IsContinuableSocketException(Exception exception)
		{
			var tlsException = exception as TlsException;
			if (tlsException != null)
			{
				// TLS failures are retried unless they are certificate alerts; all other
				// exceptions defer to the base rule.
				return !IsTlsAlertError(tlsException);
			}

			return base.IsContinuableSocketException(exception);
		}

		#endregion

		protected override void OnAuthenticationSetup(SspiAuthentication authentication)
		{
			// Binding needs the setting on, a context, SSPI support and an implicitly activated
			// TLS socket; an empty TlsServerEndPoint binding is not attached.
			if (!this.SecureChannelBindings || this.SecureChannelContext == null)
				return;

			// bind this connection to a secure channel (integrity protection)
			// to protect NTLM and Negotiate mechanisms against man-in-the-middle attacks

			if (!SspiAuthentication.IsSupported)
				return;

			var tls = this.TlsSocket;
			if (tls == null || tls.ExplicitActivation)
				return;

			var channelBindings = tls.GetChannelBinding(ChannelBindingType.TlsServerEndPoint);
			if (!channelBindings.IsEmpty)
			{
				authentication.SecureChannelBinding = channelBindings;
				this.LogDebug("Info", "Binding secure channel.");
			}
		}

		#region Exceptions translations

		// Convert a "proxy socket exception" to an "http exception". We want to hide the underlying
		// connection (transport) layer from the user.
		private static HttpExceptionStatus HttpStatusFromProxySocketExceptionStatus(ProxySocketExceptionStatus proxySocketStatus)
		{
			switch (proxySocketStatus)
			{
				case ProxySocketExceptionStatus.ConnectFailure:
					return HttpExceptionStatus.CannotConnect;
				case ProxySocketExceptionStatus.ConnectionClosed:
					return HttpExceptionStatus.ConnectionClosed;
				case ProxySocketExceptionStatus.NameResolutionFailure:
					return HttpExceptionStatus.NameResolutionFailure;
				case ProxySocketExceptionStatus.ProxyNameResolutionFailure:
					return HttpExceptionStatus.ProxyNameResolutionFailure;
				case ProxySocketExceptionStatus.ReceiveFailure:
					return HttpExceptionStatus.ReceiveFailure;
				case ProxySocketExceptionStatus.ServerProtocolViolation:
					return HttpExceptionStatus.ServerProtocolViolation;
				// Both timeout kinds map to ConnectionTimeout, and any status not listed becomes
				// UnknownError.
				case ProxySocketExceptionStatus.Timeout:
				case ProxySocketExceptionStatus.SendRetryTimeout:
					return HttpExceptionStatus.ConnectionTimeout;
			}

			return HttpExceptionStatus.UnknownError;
		}

		protected override HttpException InternalCreateHttpExceptionFromSocketException(string message, HttpExceptionStatus status, Exception exception)
		{
			// For proxy-socket and TLS exceptions, the caller's message and status are replaced by
			// the exception's own message and a mapped status.
			var pe = exception as ProxySocketException;
			if (pe != null)
			{
				status = HttpStatusFromProxySocketExceptionStatus(pe.Status);
				return new HttpException(exception.Message, status, exception);
			}
			else if (exception is TlsException)
			{
				// Certificate alerts give TrustFailure, and any other TLS error gives
				// SecureChannelFailure.
				status = IsTlsAlertError((TlsException)exception) ? HttpExceptionStatus.TrustFailure : HttpExceptionStatus.SecureChannelFailure;
				return new HttpException(exception.Message, status, exception);
			}
			else
			{
				return base.InternalCreateHttpExceptionFromSocketException(message, status, exception);
			}
		}

		protected override HttpException ConvertCommonExceptionToException(Exception exception)
		{
			var te = exception as TlsException;
			if (te != null)
			{
				var status = HttpStatusFromTlsExceptionStatus(te.Status);
				// The default enum value means no mapping, so unmapped TLS statuses fall back to
				// the base conversion.
				if (status != default(HttpExceptionStatus))
				{
					return new HttpException(te.Message, status, te);
				}
			}

			return base.ConvertCommonExceptionToException(exception);
		}

		private static HttpExceptionStatus HttpStatusFromTlsExceptionStatus(NetworkSessionExceptionStatus tlsStatus)
		{
			switch (tlsStatus)
			{
				case NetworkSessionExceptionStatus.ConnectFailure:
					return HttpExceptionStatus.CannotConnect;
				case NetworkSessionExceptionStatus.ConnectionClosed:
					return HttpExceptionStatus.ConnectionClosed;
				case NetworkSessionExceptionStatus.NameResolutionFailure:
					return HttpExceptionStatus.NameResolutionFailure;
				case NetworkSessionExceptionStatus.Timeout:
					return HttpExceptionStatus.ConnectionTimeout;
			}
			return default(HttpExceptionStatus);
		}

		#endregion

		public IHttpChannel GetChannel()
		{
			ArraySegment<byte> buffer;
			// The response reader gives up its channel together with the bytes it already
			// buffered, and both go into a BufferedChannel.
			return new BufferedChannel(GetResponseReader().DetachChannel(out buffer), buffer);
		}
	}
}
