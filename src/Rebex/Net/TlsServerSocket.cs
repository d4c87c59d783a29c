/*
 * Runs the server side of a TLS handshake over an already accepted System.Net.Sockets.Socket, and
 * every connect, listen and accept path throws NotSupportedException. The constructor sets up
 * server-role parameters and the shared fallback key-share data. On the first negotiation,
 * NegotiateTls checks a clone of those parameters, wraps its certificate verifier and ClientHello
 * handler around this instance, and passes the clone to the base class. The two events live in
 * delegate fields that are updated without locks, and the internal interface members let the
 * handshake test for subscribers and raise the events. Logging is registered once per instance,
 * before the first negotiation.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Rebex.IO;
using Rebex.Net.Logging;
using Rebex.Security.Cryptography;
using InternalLogger = pririvia.Logger;

namespace Rebex.Net
{
	/// <summary>
	/// Transparent TCP client socket wrapper with async TLS ability (server).
	/// </summary>
	public class TlsServerSocket : TlsSocket, ITlsSocketInternal, IServerTlsInternal
	{
		const string UnsupportedServerConnectApi = "Connect methods are not supported. Use TlsClientSocket instead.";
		const string UnasupportedServerListen = "Listen methods are not supported. Use System.Net.Sockets.Socket for listening.";
		const string UnasupportedServerAccept = "Accept methods are not supported. Use System.Net.Sockets.Socket for accepting connections.";

		private TlsParameters tlsParameters;
		private readonly SslSettings tlsSettings;

		private pririvia.Optional<LogWriterHandle> logWriterHandle;
		private EventHandler<SslCertificateValidationEventArgs> validatingCertificate;
		private EventHandler<TlsClientHelloReceivedEventArgs> clientHelloReceived;

		/// <summary>
		/// Shared by all instances. It starts with no groups, no key shares and config version -1.
		/// SetFallbackMiscData replaces it with filled data whenever CryptoHelper reports a
		/// configuration change from the stored version.
		/// </summary>
		private static TlsParameters.MiscellaneousParameters fallbackMiscData = new TlsParameters.MiscellaneousParameters(
			pririvia.ArraySlice<TlsNamedGroup>.Empty,
			pririvia.ArraySlice<pririvia.TlsKeyShare>.Empty,
			false,
			-1);

		/// <summary>
		/// Creates an unconnected TCP socket.
		/// </summary>
		/// <param name="socket"> A Socket to use.</param>
		public TlsServerSocket(System.Net.Sockets.Socket socket)
			: this(new SocketAdapter(socket))
		{
		}

		/// <summary>
		/// The TLS role that NegotiateTls checks comes from Entity in tlsParameters, which is set
		/// to Server here.
		/// </summary>
		internal TlsServerSocket(ISocket socket)
			: base(socket, true, SslMode.Client)
		{
			this.tlsParameters = new TlsParameters
			{
				Entity = TlsConnectionEnd.Server,
				AllowedCurves = TlsEllipticCurve.All,
				Version = TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12 | TlsVersion.TLS13,
			};

			// Must run after tlsParameters is assigned, because SetFallbackMiscData writes its
			// result into that object.
			SetFallbackMiscData(fallbackMiscData);

			this.tlsSettings = new EmptyTlsSettings();
		}

		internal override void ConnectCore(string serverName, int port)
		{
			throw new NotSupportedException(UnsupportedServerConnectApi);
		}

		internal override void ConnectCore(EndPoint remoteEP)
		{
			throw new NotSupportedException(UnsupportedServerConnectApi);
		}

		internal override IAsyncResult BeginConnectCore(string serverName, int port, AsyncCallback callback, object state)
		{
			throw new NotSupportedException(UnsupportedServerConnectApi);
		}

		internal override IAsyncResult BeginConnectCore(EndPoint remoteEP, AsyncCallback callback, object state)
		{
			throw new NotSupportedException(UnsupportedServerConnectApi);
		}

		internal override void EndConnectCore(IAsyncResult asyncResult)
		{
			throw new NotSupportedException(UnsupportedServerConnectApi);
		}

		internal override void ListenCore()
		{
			throw new NotSupportedException(UnasupportedServerListen);
		}

		internal override void AcceptCore()
		{
			throw new NotSupportedException(UnasupportedServerAccept);
		}

		/// <summary>
		/// The new value is read only by NegotiateTls on an initial negotiation. A value whose
		/// Entity is not Server is accepted here but fails there.
		/// </summary>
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
			// Renegotiation only logs; the parameters handed to the base class earlier stay in
			// force.
			if (renegotiate)
			{
				this.Logger.Write(LogLevel.Info, "TLS", "Starting TLS renegotiation.");
			}
			else
			{
				this.CreateLogger();
				var parameters = this.tlsParameters.Clone();
				if (parameters.Entity != TlsConnectionEnd.Server)
				{
					throw new TlsException("TlsServerSocket only supports server-side TLS.");
				}

				// SSLv3 is not recommended (RFC 7568)
				if (parameters.Version.HasFlag(TlsVersion.SSL30) && !parameters.AllowDeprecatedVersions)
				{
					throw new TlsException("SSL 3.0 has been deprecated by RFC 7568 and is prohibited by default. Use AllowDeprecatedVersions setting to override this.");
				}

				// Each wrapper receives this instance and the previously configured object. Any
				// verifier or handler the caller supplied is kept as the inner one instead of
				// being dropped.
				parameters.CertificateVerifier = new DefaultCertificateValidator(this, parameters.CertificateVerifier);
				parameters.ClientHelloHandler = new pririvia.bbmyh(this, this, parameters.ClientHelloHandler);

				this.Logger.Write(LogLevel.Info, "TLS", "Starting TLS negotiation.");
				base.SetParameters(parameters);
			}
		}

		internal override LogWriterSource CreateLogWriter()
		{
			return LogWriterCreator.Create();
		}

		/// <summary>
		/// CreateLogWriter runs before the early return, so a source is built even when a handle
		/// already exists. A failed registration leaves the handle unset, so the next call tries
		/// again. The failure is logged and rethrown as TlsException with the same message.
		/// </summary>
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

			// Runs only after a successful registration, moving logging from the current LogWriter
			// to the newly registered source.
			LogWriterBase.SwapWriters(
				this.LogWriter,
				logWriterSource,
				handle,
				this.GetType(),
				LogObserverCollection);
		}

		/// <summary>
		/// True whenever the TLS13 flag is present, even if older versions are also enabled.
		/// </summary>
		internal override bool BlockAuthorityCheck(TlsParameters parameters)
		{
			return parameters.Version.HasFlag(TlsVersion.TLS13);
		}

		/// <summary>
		/// Occurs when certificate validation is in progress.
		/// </summary>
		public event EventHandler<SslCertificateValidationEventArgs> ValidatingCertificate
		{
			// Combines the handler with a snapshot and publishes the result only if the field
			// still holds that snapshot; otherwise it retries with the newer value. Two concurrent
			// subscribers therefore cannot overwrite each other.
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
			// Same retry loop as add. Removing a handler that is not attached leaves the list
			// unchanged.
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
			// Copying the field to a local first means a concurrent unsubscribe that sets the
			// field to null cannot cause a null call between the check and the invoke.
			var handler = this.validatingCertificate;
			handler?.Invoke(this, e);
		}

		SslSettings ITlsSocketInternal.TlsSettings => this.tlsSettings;

		/// <summary>
		/// Occurs when client hello message is received from the client (but before it is processed and TLS negotiation starts).
		/// </summary>
		public event EventHandler<TlsClientHelloReceivedEventArgs> ClientHelloReceived
		{
			add
			{
				EventHandler<TlsClientHelloReceivedEventArgs> current = this.clientHelloReceived;
				EventHandler<TlsClientHelloReceivedEventArgs> original;
				do
				{
					original = current;
					var combined = (EventHandler<TlsClientHelloReceivedEventArgs>)Delegate.Combine(original, value);
					current = Interlocked.CompareExchange(ref this.clientHelloReceived, combined, original);
				}
				while (current != original);
			}
			remove
			{
				EventHandler<TlsClientHelloReceivedEventArgs> current = this.clientHelloReceived;
				EventHandler<TlsClientHelloReceivedEventArgs> original;
				do
				{
					original = current;
					var removed = (EventHandler<TlsClientHelloReceivedEventArgs>)Delegate.Remove(original, value);
					current = Interlocked.CompareExchange(ref this.clientHelloReceived, removed, original);
				}
				while (current != original);
			}
		}

		bool IServerTlsInternal.HasClientHelloReceivedSubscription
		{
			get { return this.clientHelloReceived != null; }
		}

		void IServerTlsInternal.OnClientHelloReceived(TlsClientHelloReceivedEventArgs e)
		{
			var handler = this.clientHelloReceived;
			handler?.Invoke(this, e);
		}

		InternalLogger IServerTlsInternal.Logger
		{
			get { return this.Logger; }
		}

		/// <summary>
		/// ConfigVersion is passed by reference and updated when CryptoHelper reports a change.
		/// Then one key share is created for each group returned by TlsNamedGroup.GetAll.
		/// </summary>
		private void SetFallbackMiscData(TlsParameters.MiscellaneousParameters value)
		{
			TlsParameters.MiscellaneousParameters data = value;
			int configVersion = data.ConfigVersion;

			if (CryptoHelper.CheckConfigurationChanged(ref configVersion))
			{
				TlsNamedGroup[] supGroups = TlsNamedGroup.GetAll().ToArray();
				pririvia.TlsKeyShare[] eccurve = supGroups.Select(x => x.CreateKeyShare()).ToArray();
				TlsParameters.MiscellaneousParameters configData = new TlsParameters.MiscellaneousParameters(
					supGroups,
					eccurve,
					false,
					configVersion);

				// Publishes only if the static field still holds the snapshot that was passed in.
				// If another instance replaced it first, that value stays, but this instance still
				// uses its own configData.
				Interlocked.CompareExchange(ref fallbackMiscData, configData, data);
				data = configData;
			}

			this.tlsParameters.SetMiscData(data);
		}

		/// <summary>
		/// Returns null as the client certificate data provider.
		/// </summary>
		private class EmptyTlsSettings : SslSettings
		{
			internal override ClientCertificateDataProvider GetClientCertificateDataProvider()
			{
				return null;
			}
		}
	}
}
