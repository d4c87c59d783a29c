namespace pririvia
{
    using System;
    using Rebex.Net;

    /// <summary>
    /// Represents a PSK session state.
    /// </summary>
    internal class hqsjc : lbkas
    {
        public const string wuhvd = "PskSessionTickets are disabled.";

        private readonly AtomicFlag ticketState;
        private int sessionId;
        private Nullable<int> maxEarlyDataSize;
        private Optional<kozse> pskSuite;
        private Optional<TlsCipher> cipher;
        private PskSessionTicket sessionTicket;
        private string alpnProtocol;
        private ArraySlice<byte> serverCertificate;

        /// <summary>
        /// Initializes a new instance of the <see cref="hqsjc"/> class.
        /// </summary>
        public hqsjc()
        {
            ticketState = new AtomicFlag();
            aypbj = Optional<kozse>.None;
            coorl = Optional<TlsCipher>.None;
            ceozc = string.Empty;
            kzjcf = -1;
            vpeow = null;
        }
        /// <summary>
        /// Gets or sets the PSK session id.
        /// </summary>
        /// <value>The PSK session id.</value>
        public int kzjcf
        {
            get {return sessionId;}
            set {sessionId = value;}
        }
        /// <summary>
        /// Gets or sets the maximum early data size.
        /// </summary>
        /// <value>The maximum early data size.</value>
        public Nullable<int> vpeow
        {
            get {return maxEarlyDataSize;}
            set {maxEarlyDataSize = value;}
        }
        /// <summary>
        /// Gets or sets the PSK suite.
        /// </summary>
        /// <value>The PSK suite.</value>
        public Optional<kozse> aypbj
        {
            get {return pskSuite;}
            set {pskSuite = value;}
        }
        /// <summary>
        /// Gets or sets the negotiated cipher suite.
        /// </summary>
        /// <returns>The negotiated cipher suite.</returns>
        public Optional<TlsCipher> coorl
        {
            get {return cipher;}
            set {cipher = value;}
        }
        /// <summary>
        /// PSK session tickets are disabled; both accessors always throw.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">PskSessionTickets are disabled.</exception>
        public fzisp<PskSessionTicket> mbvqh
        {
            get {throw new System.InvalidOperationException(wuhvd);}
            set {throw new System.InvalidOperationException(wuhvd);}
        }
        public PskSessionTicket aotnq
        {
            get {return sessionTicket;}
            set {sessionTicket = value;}
        }
        public bool edgfi
        {
            get {return ticketState.IsSet;}
        }
        /// <summary>
        /// Gets or sets the alpn protocol.
        /// </summary>
        /// <returns>Negotiated ALPN protocol.</returns>
        public string ceozc
        {
            get {return alpnProtocol;}
            set {alpnProtocol = value;}
        }
        /// <summary>
        /// Gets or sets the raw server certificate (null when not received).
        /// </summary>
        /// <returns>Raw server certificate.</returns>
        public ArraySlice<byte> aanjd
        {
            get {return serverCertificate;}
            set {serverCertificate = value;}
        }
        public bool ogbzv()
        {
            return ticketState.TrySet();
        }
        public bool zxokt()
        {
            return ticketState.aenzy();
        }
    }
}
