/*
 * Opens a connection to one host and port, optionally secures it with TLS, and reuses TLS sessions
 * saved in the creator per connection key. ConnectAsync chooses buffer sizes from the creator's settings
 * before the base class connects. SecureSocketAsync then either returns a tunnel socket from NetUtil.UpgradeToSslUsingCustomSslStreamFactory or
 * negotiates TLS itself. In that case it looks up a cached session by key plus remote address,
 * then by key alone, then falls back to the settings' session. After a successful handshake a
 * pending callback saves the session under both keys, and qjzpg retries that save until a session
 * is available. Credentials are written to and read from the creator's credential cache.
 */
namespace pririvia
{
    using Rebex;
    using Rebex.Net;
    using Rebex.Security.Certificates;
    using System;
    using System.Net;
    using System.Threading.Tasks;

    internal class vfdli : HttpSessionHttpConnector
    {
        /// <summary>
        /// Used as the cache key by itself and as the prefix of the per-address session key.
        /// </summary>
        private readonly string key;
        private readonly string serverName;
        private readonly HttpRequestCreator creator;
        private readonly ddtwg verifier;
        private readonly xxaon credentialCache;
        /// <summary>
        /// Set after each TLS negotiation and cleared once it has saved a session; null means no
        /// save is pending.
        /// </summary>
        private Func<bool> storeSession;
        private CertificateCollection clientCertificates;

        public vfdli(string host, int port, bool secure, string key, ISocketFactory socketFactory, HttpRequestCreator creator, ddtwg verifier) : 
                base(host, port, secure, socketFactory)
        {
            this.key = key;
            this.serverName = host;
            this.creator = creator;
            this.verifier = verifier;
            this.credentialCache = creator.svnzv;
        }

        protected override ISocketFactory CreateSocketFactory(ISocketFactory socketFactory)
        {
            return NetUtil.WithLogWriter(socketFactory, LogWriter);
        }

        public string ccxzt
        {
            get { return key; }
        }

        public CertificateCollection jqlaz
        {
            get { return clientCertificates; }
            set { clientCertificates = value; }
        }

        protected override Task<System.Tuple<ISocketChannel, gjvnh>> ConnectAsync()
        {
            // Sizes are set before delegating so that the base call sees them: 4194304 bytes (4
            // MiB) with large buffers, otherwise null.
            if (creator.Settings.UseLargeBuffers)
            {
                SendBufferSize = 4194304;
                ReceiveBufferSize = 4194304;
            }
            else
            {
                SendBufferSize = default(int?);
                ReceiveBufferSize = default(int?);
            }

            return base.ConnectAsync();
        }

        protected override async Task<ISocket> SecureSocketAsync(ISocket socket)
        {
            var settings = creator.Settings;
            var parameters = settings.vgfbq(
                null,
                verifier,
                serverName,
                message => new WebException(message, WebExceptionStatus.RequestCanceled)
            );
            // Passes jqlaz and the handler already in the parameters to apcob, so client
            // certificates must be assigned before SecureSocketAsync runs; only http/1.1 is offered as the
            // application protocol.
            parameters.CertificateRequestHandler = new apcob(jqlaz, parameters.CertificateRequestHandler);
            parameters.SetApplicationLayerProtocols(new[] { "http/1.1" });

            var tunnel = NetUtil.UpgradeToSslUsingCustomSslStreamFactory(null, settings, socket, parameters);

            // When a tunnel socket is returned, no session is looked up or stored.
            if (tunnel != null)
            {
                return tunnel;
            }

            var endPoint = socket.RemoteEndPoint as IPEndPoint;
            string endPointKey = endPoint == null ? null : string.Format("{0}[{1}]", key, endPoint);
            TlsSession cachedSession = endPointKey == null ? null : creator.jwehz(endPointKey);
            parameters.Session = cachedSession ?? creator.jwehz(key) ?? settings.SslSession;

            var tls = TlsSocket.FromClientSocket(socket, true);
            tls.Timeout = Timeout;
            tls.LogWriter = LogWriter;
            tls.Parameters = parameters;
            await tls.NegotiateAsync().ConfigureAwait(false);

            // The save is wrapped in a callback so qjzpg can run it again later; it stores the
            // per-address entry first, then the plain key, and reports false while the session is
            // still null.
            storeSession = () =>
            {
                var session = tls.Session;
                if (session == null)
                {
                    return false;
                }

                if (endPointKey != null)
                {
                    creator.rqwus(session, endPointKey);
                }

                creator.rqwus(session, key);
                return true;
            };

            qjzpg();
            return tls;
        }

        /// <summary>
        /// Runs the pending save and forgets it only when it reports success, so repeated calls
        /// keep retrying; with nothing pending it does nothing.
        /// </summary>
        public void qjzpg()
        {
            if (storeSession != null && storeSession())
            {
                storeSession = null;
            }
        }

        protected override void pmlzp(string userName, string password)
        {
            credentialCache.psnzv(Hostname, Port, EnableSSL, dkawo, yslok, userName, password);
        }

        protected override bool rphsp(out string userName, out string password)
        {
            return credentialCache.bpvuw(Hostname, Port, EnableSSL, dkawo, yslok, out userName, out password);
        }
    }
}
