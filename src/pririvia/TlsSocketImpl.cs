/*
 * Wraps a plain socket and its transport channel in a socket-style object that can later be
 * secured with TLS 1.3. Before negotiation, sends go to the inner channel and receives go to the
 * plain socket. NegotiateCoreAsync builds a secure channel and publishes it in activeChannel,
 * secureChannel and the channel holder, after which reads and writes go through it. Poll keeps a
 * read task in pendingRead, and ReceiveAfterPollAsync waits for that task first so data stay in
 * order. Blocking members wait on the same tasks as the async and Begin/End members, and rethrow
 * Tls13Exception as TlsException and ObjectDisposedException as OperationCanceledException.
 */
namespace pririvia {
	using System;
	using System.Net;
	using System.Net.Sockets;
	using System.Threading.Tasks;

	using Rebex;
	using Rebex.Net;
	using Rebex.Net.Tls13;
	using Rebex.Security.Certificates;
	using Rebex.Security.Authentication;

	/// <summary>
	/// activeChannel and secureChannel start out holding the same negotiated channel. Only
	/// activeChannel is cleared by DeactivateChannel, so Close and DisposeAsync can still dispose
	/// the channel after it stops carrying traffic.
	/// </summary>
	internal class TlsSocketImpl : bpbbn, ISocket, ISocketExt, IDisposable, ytzxs, ISocketChannel, ervld, dttlb, afufr
	{

		/// <summary>
		/// Passed in milliseconds as the third value of the timeouts object, so it stands for 60
		/// seconds.
		/// </summary>
		public const int nsnyo = 60000;

		// result of a polling read signalling that decrypted data are available
		private const int DataAvailableResult = -255;

		private const string NotSupportedMessage = "This functionality is not supported by this socket type.";

		private const string RenegotiationNotSupportedMessage = "Renegotiation is not supported by the TLS 1.3 protocol.";

		private const string NoLongerSupportedMessage = "This method is no longer supported.";

		/// <summary>
		/// Handed to the secure channel's constructor during negotiation.
		/// </summary>
		private readonly pczeh tlsContext;

		private readonly Logger logger;

		/// <summary>
		/// Carries sends while no secure channel is active. It is also the transport that the
		/// secure channel is built on.
		/// </summary>
		private readonly ISocketChannel innerChannel;

		/// <summary>
		/// Set once by NegotiateCoreAsync before the handshake runs, so a second negotiation throws
		/// even if the first one failed. rhenm requires it.
		/// </summary>
		private readonly AtomicFlag securedFlag;

		/// <summary>
		/// Set when a read returns 0. After that, Poll returns true at once and StartReceive
		/// returns a zero result without touching the transport.
		/// </summary>
		private readonly AtomicFlag endOfStreamFlag;

		private readonly TlsSocket tlsSocket;

		/// <summary>
		/// True when the options supplied no TlsSocket and one was created here. Only then do Close
		/// and DisposeAsync close it.
		/// </summary>
		private readonly bool ownsTlsSocket;

		/// <summary>
		/// The plain socket, used for connecting, for polling and receiving while no channel is
		/// active, and for closing when no secure channel was ever created.
		/// </summary>
		private readonly ISocket socket;

		/// <summary>
		/// Wraps innerChannel. Negotiation stores the secure channel in its idxec,
		/// DeactivateChannel clears it, and GetAvailable asks it for the buffered byte count.
		/// </summary>
		private readonly ptwwx channelHolder;

		/// <summary>
		/// Null means no polling read is outstanding. A non-null task must finish before the next
		/// receive reads data.
		/// </summary>
		private Task<int> pendingRead;

		private TlsParameters parameters;

		private readonly ynauw timeouts;

		/// <summary>
		/// Empty before negotiation and again after rhenm, after Close, or after Poll sees end of
		/// stream. All send, receive and poll routing checks this field.
		/// </summary>
		private Optional<nwnjh> activeChannel;

		private Optional<nwnjh> secureChannel;

		private ServerName serverName;

		/// <summary>
		/// Set by a Receive or Both shutdown. After that, StartReceive throws instead of reading.
		/// </summary>
		private readonly AtomicFlag receiveShutdownFlag;

		/// <summary>
		/// Stays None until CreateNegotiationParameters stores a fresh state. Until then, the
		/// session, cipher and certificate getters return null or None.
		/// </summary>
		private Optional<lbkas> sessionState;

		/// <summary>
		/// Null when the socket does not implement ISocketExt. The Begin/End connect calls then
		/// throw NotSupportedException through GetSocketExt.
		/// </summary>
		private readonly ISocketExt socketExt;

		private ILogWriter logWriter;

		/// <summary>
		/// The result 1 is neither DataAvailableResult nor 0. The first PollChannel call therefore
		/// consumes this task, and unless bytes are already buffered it loops and starts a real
		/// read. The first receive simply awaits it and clears pendingRead.
		/// </summary>
		private static readonly Task<int> CompletedPollTask = TaskHelper.FromResult<int>(1);

		// channel binding types supported by this secure socket ("tls-server-end-point" is the only supported type)
		private static ArraySlice<ChannelBindingType> SupportedChannelBindingTypes = ArrayUtil.AsMemory<ChannelBindingType>(new ChannelBindingType[]
			{
				ChannelBindingType.TlsServerEndPoint,
			});

		/// <summary>
		/// tlsSocket is assigned before hjtib because the parameters are copied from
		/// tlsSocket.Parameters through the hjtib setter.
		/// </summary>
		public TlsSocketImpl(uohnj options, Logger logger) {
			this.innerChannel = options.mdemm;
			this.socket = options.trbup;
			this.tlsContext = options.zqrxe;

			// Send and receive limits start at TimeSpan.MaxValue. The third limit starts at nsnyo
			// milliseconds.
			this.timeouts = new ynauw(TimeSpan.MaxValue, TimeSpan.MaxValue, TimeSpan.FromMilliseconds(nsnyo));

			this.channelHolder = ptwwx.vuukd(this.innerChannel);

			this.sessionState = Optional<lbkas>.None;

			this.tlsSocket = options.fpihj ?? TlsSocket.mqbqd();
			this.ownsTlsSocket = options.fpihj == null;

			this.activeChannel = this.secureChannel = Optional<nwnjh>.None;

			// The setter swaps null for new TlsParameters and clones parameters whose tavso flag
			// is set.
			this.hjtib = this.tlsSocket.Parameters;

			this.socketExt = this.socket as ISocketExt;

			this.securedFlag = new AtomicFlag();

			// start with a completed task representing full polling slice
			this.pendingRead = CompletedPollTask;

			this.logger = logger;

			this.endOfStreamFlag = new AtomicFlag();
			this.receiveShutdownFlag = new AtomicFlag();
		}

		/// <summary>
		/// With an active channel, the mode argument is ignored and PollChannel looks only for
		/// readable decrypted data.
		/// </summary>
		public bool Poll(int microSeconds, SocketSelectMode mode) {
			try {

				if (this.activeChannel.HasValue) {
					// poll the secure channel for more data
					return this.PollChannel(microSeconds, this.activeChannel.GetValue());
				}

				// poll always returns true when end of stream was received
				return this.endOfStreamFlag.IsSet || this.socket.Poll(microSeconds, mode);
			} catch (Tls13Exception e) {
				throw TlsException.umfjs(e);
			} catch (ObjectDisposedException) {
				throw new OperationCanceledException();
			}
		}

		/// <summary>
		/// Waits in a loop on one read task at a time. microSeconds 0 checks without waiting, a
		/// positive value is a deadline in microseconds, and a negative value waits in slices of
		/// htbxx.nbqrj.dtmyv milliseconds until data or end of stream. Returning false leaves any
		/// unfinished read in pendingRead, so the next Poll or receive resumes it instead of
		/// starting another.
		/// </summary>
		private bool PollChannel(int microSeconds, iiwgt channel) {
			int start = Environment.TickCount;
			int now = start;

			while (true) {

				if (this.pendingRead == null) {
					// create a new read task to poll for more data

					if (microSeconds == 0 && this.GetAvailable() == 0 && !this.socket.Poll(0, SocketSelectMode.SelectRead)) {
						// just check whether there is some data to receive
						return false;
					}

					// The read is kept in pendingRead so that ReceiveAfterPollAsync waits for it
					// before issuing its own read.
					this.pendingRead = channel.kzsdv(ftjoc.mbgyq, htbxx.nbqrj.iroar);
				}

				// wait for more data
				if (!this.pendingRead.IsCompleted) {
					// TickCount is in milliseconds and microSeconds in microseconds, so the
					// difference is scaled by 1000. For example, 200 ms elapsed gives 200000.
					long elapsed = (now - start) * 1000L;

					// there are no more data & polling slice cannot be extended more
					if (microSeconds == 0 || (microSeconds > 0 && elapsed > microSeconds)) {
						return false;
					}

					// extend polling slice according to remaining time
					TimeSpan remaining = microSeconds > 0 ?
						TimeSpan.FromMilliseconds((microSeconds - elapsed) * 0.001) : TimeSpan.FromMilliseconds(htbxx.nbqrj.dtmyv);

					// this can't be awaited because of the synchronous contract
					if (!TaskExtensions.WaitAndUnwrap(this.pendingRead, remaining) && !this.pendingRead.IsCompleted) {
						return false;
					}
				} else {
					// let the exception (if any) be thrown
					TaskExtensions.WaitAndUnwrap(this.pendingRead);
				}

				// The field is cleared only after the result is read, so the next loop pass starts
				// a fresh read.
				int result = this.pendingRead.Result;
				this.pendingRead = null;

				// Buffered bytes count as readable even if this particular read returned some
				// other value.
				if (result == DataAvailableResult || this.GetAvailable() > 0) {
					return true;
				} else if (result == 0) {
					// end of stream read
					this.endOfStreamFlag.TrySet();
					this.DeactivateChannel();
					return true;
				}

				// continue polling
				now = Environment.TickCount;
			}
		}

		/// <summary>
		/// These overloads and gtrrj fill in offset 0, the whole buffer or the given size, and
		/// SocketFlags.None, then block in the four-argument Send.
		/// </summary>
		public int vtcrr(byte[] buffer) {
			return Send(buffer, 0, buffer.Length, SocketFlags.None);
		}

		public int sbsmp(byte[] buffer, SocketFlags socketFlags) {
			return Send(buffer, 0, buffer.Length, socketFlags);
		}

		public int keunz(byte[] buffer, int size, SocketFlags socketFlags) {
			return Send(buffer, 0, size, socketFlags);
		}

		public int Send(byte[] buffer, int offset, int size) {
			return Send(buffer, offset, size, SocketFlags.None);
		}

		public int gtrrj(ArraySegment<byte> bufferSegment) {
			return Send(bufferSegment.Array, bufferSegment.Offset, bufferSegment.Count, SocketFlags.None);
		}

		/// <summary>
		/// socketFlags is not passed to StartSend. The call blocks until the channel or
		/// inner-channel send completes and returns its byte count.
		/// </summary>
		public int Send(byte[] buffer, int offset, int size, SocketFlags socketFlags) {
			try {

				Task<int> sendTask = this.StartSend(buffer, offset, size);
				TaskExtensions.WaitAndUnwrap(sendTask);

				return sendTask.Result;

			} catch (Tls13Exception e) {
				throw TlsException.umfjs(e);
			} catch (ObjectDisposedException) {
				throw new OperationCanceledException();
			}
		}

		/// <summary>
		/// These overloads and kobyq forward to the four-argument Receive in the same way the send
		/// overloads do.
		/// </summary>
		public int msqul(byte[] buffer) {
			return Receive(buffer, 0, buffer.Length, SocketFlags.None);
		}

		public int mocbh(byte[] buffer, SocketFlags socketFlags) {
			return Receive(buffer, 0, buffer.Length, socketFlags);
		}

		public int dysgs(byte[] buffer, int size, SocketFlags socketFlags) {
			return Receive(buffer, 0, size, socketFlags);
		}

		public int Receive(byte[] buffer, int offset, int size) {
			return Receive(buffer, offset, size, SocketFlags.None);
		}

		public int kobyq(ArraySegment<byte> bufferSegment) {
			return Receive(bufferSegment.Array, bufferSegment.Offset, bufferSegment.Count, SocketFlags.None);
		}

		/// <summary>
		/// Blocks on StartReceive. It returns 0 once end of stream has been seen and throws
		/// TlsException after a receive shutdown.
		/// </summary>
		public int Receive(byte[] buffer, int offset, int size, SocketFlags socketFlags) {
			try {

				Task<int> receiveTask = this.StartReceive(buffer, offset, size);
				TaskExtensions.WaitAndUnwrap(receiveTask);

				return receiveTask.Result;

			} catch (Tls13Exception e) {
				throw TlsException.umfjs(e);
			} catch (ObjectDisposedException) {
				throw new OperationCanceledException();
			}
		}

		/// <summary>
		/// Runs the full negotiation synchronously and discards the negotiated version. hcuzr
		/// returns it.
		/// </summary>
		public void mnmpt() {
			TaskExtensions.WaitAndUnwrap(this.NegotiateCoreAsync());
		}

		public Tls13Result<TlsVersion> hcuzr() {
			Task<Tls13Result<TlsVersion>> negotiation = this.NegotiateCoreAsync();
			TaskExtensions.WaitAndUnwrap(negotiation);

			return negotiation.Result;
		}

		public void fzajp() {
			throw new InvalidOperationException(RenegotiationNotSupportedMessage);
		}

		/// <summary>
		/// Stops using the secure channel: activeChannel is cleared and the channel is disposed, so
		/// later traffic goes to the plain inner channel and socket. secureChannel still references
		/// it.
		/// </summary>
		public void rhenm() {
			try {
				// Throws unless securedFlag.aenzy() is true, that is, unless negotiation was
				// started.
				if (!this.securedFlag.aenzy()) {
					throw new InvalidOperationException("Socket has not been secured yet.");
				}

				Optional<nwnjh> channel = this.activeChannel;
				this.DeactivateChannel();

				if (channel.HasValue) {
					channel.GetValue().Dispose();
				}
			} catch (Tls13Exception e) {
				throw TlsException.umfjs(e);
			}
		}

		/// <summary>
		/// The server name comes from the endpoint's IP address text. Endpoints that are not
		/// IPEndPoint leave it as default.
		/// </summary>
		public void Connect(EndPoint remoteEP) {
			this.SetServerName(remoteEP);
			this.socket.Connect(remoteEP);
		}

		/// <summary>
		/// The host name given here becomes the server name offered during negotiation, unless the
		/// parameters set CommonName.
		/// </summary>
		public void Connect(string serverName, int serverPort) {
			this.serverName = new ServerName(serverName);
			this.socket.Connect(serverName, serverPort);
		}

		public void Shutdown(SocketShutdown how) {
			try {
				TaskExtensions.WaitAndUnwrap(this.ShutdownCoreAsync(how));
			} catch (Tls13Exception e) {
				throw TlsException.umfjs(e);
			}
		}

		/// <summary>
		/// The channel is deactivated first so no further operation routes through it. A negotiated
		/// channel is then disposed in place of closing the plain socket directly, and the
		/// TlsSocket is closed only if this object created it.
		/// </summary>
		public void Close() {
			try {
				this.DeactivateChannel();

				if (this.secureChannel.HasValue) {
					this.secureChannel.GetValue().Dispose();
				} else {
					this.socket.Close();
				}
				if (this.ownsTlsSocket) {
					this.tlsSocket.Close();
				}
			} catch (Tls13Exception e) {
				throw TlsException.umfjs(e);
			}
		}

		public string vcxxj {
			get {
				// return empty if target host is empty or null, otherwise return it
				return this.serverName.klpdt ? this.serverName.gqhzd : string.Empty;
			}
			// Null or empty input stores default(ServerName). The getter then reports an empty
			// string because klpdt is not set.
			set {
				this.serverName = string.IsNullOrEmpty(value) ? default(ServerName) : new ServerName(value);
			}
		}

		/// <summary>
		/// Identical to Close.
		/// </summary>
		public void Dispose() {
			this.Close();
		}

		#region Unsupported socket interfaces

		public EndPoint nszrd(ISocket socket) {
			throw new NotSupportedException(NoLongerSupportedMessage);
		}

		public ISocket ynvew() {
			throw new NotSupportedException(NoLongerSupportedMessage);
		}

		#endregion

		/// <summary>
		/// Gets the underlying <see cref="Socket"/> if possible.
		/// Returns null when no underlying <see cref="Socket"/> is available.
		/// </summary>
		public Socket rtlna {
			get {
				return ztmnx.uwscv(this.socket).srovw.oqxwy(null);
			}
		}

		public int Timeout {
			get {
				return this.timeouts.hytzi;
			}
			// Stores the value through hlptx and then pushes timeouts.dtmyv to the plain socket.
			// StartSend and BeginSend before negotiation also use Timeout as a millisecond limit.
			set {
				this.timeouts.hlptx(value);
				this.socket.Timeout = this.timeouts.dtmyv;
			}
		}

		/// <summary>
		/// Gets or sets the socket receive timeout.
		/// </summary>
		public int xenav {
			get {
				return this.timeouts.hytzi;
			}
			// Applied to the native Socket's ReceiveTimeout when one can be found, otherwise to
			// the wrapped socket's single Timeout.
			set {
				this.timeouts.iriih(value);

				Optional<Socket> nativeSocket = ztmnx.uwscv(this.socket).srovw;
				if (nativeSocket.HasValue)
					nativeSocket.GetValue().ReceiveTimeout = this.timeouts.dtmyv;
				else
					this.socket.Timeout = this.timeouts.dtmyv;
			}
		}

		/// <summary>
		/// Gets or sets the socket send timeout.
		/// </summary>
		public int odtac {
			get {
				return this.timeouts.giihh;
			}
			// Like the receive setter, but uses rpdft and the native SendTimeout.
			set {
				this.timeouts.wwvtz(value);

				Optional<Socket> nativeSocket = ztmnx.uwscv(this.socket).srovw;
				if (nativeSocket.HasValue)
					nativeSocket.GetValue().SendTimeout = this.timeouts.rpdft;
				else
					this.socket.Timeout = this.timeouts.rpdft;
			}
		}

		/// <summary>
		/// Returns remote endpoint.
		/// </summary>
		public EndPoint RemoteEndPoint {
			get {
				return this.socket.RemoteEndPoint;
			}
		}

		/// <summary>
		/// Returns local endpoint.
		/// </summary>
		public EndPoint LocalEndPoint {
			get {
				return this.socket.LocalEndPoint;
			}
		}

		/// <summary>
		/// Returns wrapped socket information.
		/// </summary>
		public Rebex.Net.SocketInformation Information {
			get {
				return new Rebex.Net.SocketInformation(this.socket);
			}
		}

		public bool Connected {
			get {
				return this.socket.Connected;
			}
		}

		/// <summary>
		/// Follows sessionState, then edgfi, then aotnq, and wraps the ticket in a TlsSession. If
		/// any step is empty, the result is null.
		/// </summary>
		public TlsSession fquoz {
			get {
				try {
					Optional<TlsSession> session = zoozl.nzpfb<PskSessionTicket, TlsSession>(
						zoozl.nzpfb<lbkas, PskSessionTicket>(zoozl.omuxz<lbkas>(this.sessionState, x => x.edgfi), x => x.aotnq),
						x => new TlsSession(x));

					return session.oqxwy(null);
				} catch (Tls13Exception e) {
					throw TlsException.umfjs(e);
				}
			}
		}

		/// <summary>
		/// Returns TlsCipher.None before negotiation, but null when a session state exists without
		/// a cipher yet. The success log message in NegotiateCoreAsync reads this value.
		/// </summary>
		public TlsCipher awhqm {
			get {
				try {
					if (!this.sessionState.IsEmpty) {
						Optional<TlsCipher> cipher = zoozl.ujuae<TlsCipher>(
							zoozl.nzpfb<lbkas, Optional<TlsCipher>>(zoozl.omuxz<lbkas>(this.sessionState, x => x.edgfi), x => x.coorl));
						return cipher.oqxwy(null);
					} else {
						return TlsCipher.None;
					}
				} catch (Tls13Exception e) {
					throw TlsException.umfjs(e);
				}
			}
		}

		/// <summary>
		/// Returns null in the server role and before negotiation. Otherwise it returns a new array
		/// copied from aanjd.
		/// </summary>
		public byte[] qdgnz() {
			try {
				// this should be available only to the client
				if (this.hjtib.Entity == TlsConnectionEnd.Server) {
					return null;
				}

				// return null if there is no encryption
				return this.sessionState.IsEmpty ?
					null :
					zoozl.nzpfb<lbkas, byte[]>(zoozl.omuxz<lbkas>(this.sessionState, x => x.edgfi), x => x.aanjd.ToArray()).oqxwy(null);
			} catch (Tls13Exception e) {
				throw TlsException.umfjs(e);
			}
		}

		/// <summary>
		/// An empty name is mapped to null, so callers see null both before negotiation and when no
		/// name was recorded.
		/// </summary>
		public string mobtw {
			get {
				try {
					Optional<string> name = zoozl.nzpfb<lbkas, string>(
						zoozl.omuxz<lbkas>(this.sessionState, x => x.edgfi),
						x => string.IsNullOrEmpty(x.ceozc) ? null : x.ceozc);

					return name.gltzr(() => null);
				} catch (Tls13Exception e) {
					throw TlsException.umfjs(e);
				}
			}
		}

		/// <summary>
		/// Taken from aypbj.xkcip of the session state. vfmpm uses the leaf of this chain for
		/// tls-server-end-point binding.
		/// </summary>
		public CertificateChain nayun {
			get {
				try {
					Optional<CertificateChain> chain = zoozl.ujuae<CertificateChain>(
						zoozl.nzpfb<lbkas, Optional<CertificateChain>>(
							zoozl.omuxz<lbkas>(this.sessionState, x => x.edgfi),
							x => zoozl.ujuae<CertificateChain>(zoozl.nzpfb<kozse, Optional<CertificateChain>>(x.aypbj, y => y.xkcip))));

					return chain.oqxwy(null);
				} catch (Tls13Exception e) {
					throw TlsException.umfjs(e);
				}
			}
		}

		/// <summary>
		/// Same path as nayun but reads aypbj.rhmob. The result is null when any step is missing.
		/// </summary>
		public CertificateChain gpiqs {
			get {
				try {
					Optional<CertificateChain> chain = zoozl.ujuae<CertificateChain>(
						zoozl.nzpfb<lbkas, Optional<CertificateChain>>(
							zoozl.omuxz<lbkas>(this.sessionState, x => x.edgfi),
							x => zoozl.ujuae<CertificateChain>(zoozl.nzpfb<kozse, Optional<CertificateChain>>(x.aypbj, y => y.rhmob))));

					return chain.oqxwy(null);
				} catch (Tls13Exception e) {
					throw TlsException.umfjs(e);
				}
			}
		}

		/// <summary>
		/// True only while an active channel exists. Both channel-binding members check it first.
		/// </summary>
		public bool ovyud {
			get {
				return this.activeChannel.HasValue;
			}
		}

		/// <summary>
		/// See <see cref="TlsSocket.ConnectionEnd"/>.
		/// </summary>
		public TlsConnectionEnd xjesv {
			get { return this.hjtib.Entity; }
		}

		public TlsCompressionMethod caxrf {
			get { return TlsCompressionMethod.None; }
		}

		public TlsParameters hjtib {
			get {
				return this.parameters;
			}
			// Parameters already marked tavso cannot be replaced. A new value that is itself
			// marked tavso is cloned, so this socket never shares an in-use instance.
			set {
				if (this.parameters != null && this.parameters.tavso) {
					throw new InvalidOperationException("Cannot change parameters that are being used for a socket at the moment.");
				}

				if (value == null) {
					value = new TlsParameters();
				}

				// make a clone if the parameters are in use
				this.parameters = value.tavso ? value.Clone() : value;
			}
		}

		public ILogWriter rcmiw {
			get {
				return this.logWriter;
			}
			set {
				this.logWriter = value;
			}
		}

		/// <summary>
		/// Returns socket factory.
		/// </summary>
		public ISocketFactory Factory {
			get {
				throw new NotSupportedException(NotSupportedMessage);
			}
		}

		/// <summary>
		/// Counts only bytes buffered in the channel holder, not bytes waiting on the plain socket.
		/// </summary>
		public int Available {
			get {
				try {
					return this.GetAvailable();
				} catch (Tls13Exception e) {
					throw TlsException.umfjs(e);
				}
			}
		}

		public string uxzon {
			get {
				return null;
			}
		}

		public bool yuyrl(int microSeconds) {
			return this.Poll(microSeconds, SocketSelectMode.SelectRead);
		}

		#region Private methods (helper functions)

		/// <summary>
		/// For an IPEndPoint, the address is formatted as text. Any other endpoint type, or a
		/// missing address, clears the name.
		/// </summary>
		private void SetServerName(EndPoint endPoint) {

			IPEndPoint ipEndPoint = endPoint as IPEndPoint;

			if (ipEndPoint == null || ipEndPoint.Address == null) {
				this.serverName = default(ServerName);
			} else {
				this.serverName = new ServerName(ipEndPoint.Address.ToString());
			}
		}

		/// <summary>
		/// Also replaces sessionState with a fresh state seeded from tlsSocket.fvtku, so the
		/// session getters reflect only the latest negotiation. It throws a fatal handshake failure
		/// when the parameters leave no named groups or no signature algorithms.
		/// </summary>
		private jlhvt CreateNegotiationParameters() {

			hqsjc state = new hqsjc();
			state.vpeow = this.tlsSocket.fvtku;
			this.sessionState = new Optional<lbkas>(state);

			TlsParameters.autro versions = this.parameters.hmfeh();
			TlsParameters.MiscellaneousParameters groups = this.parameters.cnunh();

			// throw an exception if there are no usable named groups
			ArraySlice<TlsNamedGroup> namedGroups = groups.siasy;
			if (namedGroups.IsEmpty) {
				throw new TlsException(
						tcpcj.Fatal, TlsAlertDescription.HandshakeFailure, "Unable to use TLS 1.3. No usable named groups are available.", (Exception)null);
			}

			// throw an exception if there are no usable signature algorithms
			ArraySlice<TlsSignatureSchemeID> signatureAlgorithms = this.parameters.txdpo().uoohq;
			if (signatureAlgorithms.IsEmpty) {
				throw new TlsException(
						tcpcj.Fatal, TlsAlertDescription.HandshakeFailure, "All usable signature algorithms have been disabled.", (Exception)null);
			}

			OneOrMany<TlsProtocolVersion> cipherSuites = fhfqi.mloza(this.parameters);

			// load the stored sessions (if any)
			OneOrMany<PskSessionTicket> sessions;
			// Only a PSK session from the parameters is offered for resumption. Otherwise an empty
			// ticket list is used.
			if (this.parameters.Session != null && this.parameters.Session.IsPsk) {
				sessions = (OneOrMany<PskSessionTicket>)this.parameters.Session.PskTicket.GetValue();
			} else {
				sessions = medna.rrboy<PskSessionTicket>();
			}

			teaol certificateHandler = new teaol(this.tlsSocket, this.parameters);

			fydpc certificateValidator = new fydpc(this.parameters);

			// describe negotiation parameters
			jlhvt negotiation = new jlhvt(versions.qdtor, versions.aeffa, groups.mvyty, groups.mmekt, signatureAlgorithms);
			negotiation.vsosv = cipherSuites;

			// use the common name from parameters if set, otherwise the requested server name
			negotiation.lqxkc = !string.IsNullOrEmpty(this.parameters.CommonName) ?
				new ServerName(this.parameters.CommonName) : this.serverName;

			negotiation.bseze = (Optional<TlsParameters>)this.parameters;
			negotiation.hbknm = true;
			negotiation.gnuzd = sessions;
			negotiation.ncuwj = this.parameters.vkayu();
			negotiation.lmmvh = this.parameters.SendOcspStatusRequest;
			negotiation.kldmw.yjjtd = certificateHandler;
			negotiation.kldmw.zvaab = certificateHandler;
			negotiation.kldmw.hoanm = certificateValidator;
			// The same session state object that the getters read is handed to the negotiation.
			negotiation.kldmw.xqecj = this.sessionState;

			return negotiation;
		}

		/// <summary>
		/// secureChannel is left alone, so the channel can still be disposed by Close or
		/// DisposeAsync.
		/// </summary>
		private void DeactivateChannel() {
			this.activeChannel = Optional<nwnjh>.None;

			if (this.channelHolder != null) {
				this.channelHolder.idxec = null;
			}
		}

		private ISocketExt GetSocketExt() {

			if (this.socketExt == null) {
				throw new NotSupportedException(NotSupportedMessage);
			}

			return this.socketExt;
		}

		/// <summary>
		/// Returns the number of bytes available in the underlying secure channel.
		/// </summary>
		private int GetAvailable() {
			// Blocks on the holder's count task. Poll, Available and GetConnectionState all go
			// through here.
			Task<int> availableTask = this.channelHolder.kcdcu();
			TaskExtensions.WaitAndUnwrap(availableTask);
			return availableTask.Result;
		}

		/// <summary>
		/// Reports Connected while decrypted bytes remain buffered, even if the plain socket is no
		/// longer connected. Otherwise it returns default(SocketState).
		/// </summary>
		public SocketState GetConnectionState() {
			try {
				return (NetUtil.GetSocketState(this.socket) == SocketState.Connected || this.HasAvailableData()) ?
					SocketState.Connected :
					default(SocketState);
			} catch (Tls13Exception e) {
				throw TlsException.umfjs(e);
			}
		}

		private bool HasAvailableData() {
			return this.GetAvailable() > 0;
		}

		#endregion

		#region Asynchronous methods

		/// <summary>
		/// Same server-name handling as Connect, but NotSupportedException is thrown when the
		/// socket lacks ISocketExt.
		/// </summary>
		public IAsyncResult BeginConnect(EndPoint remoteEP, AsyncCallback callback, object state) {
			this.SetServerName(remoteEP);
			return this.GetSocketExt().BeginConnect(remoteEP, callback, state);
		}

		public IAsyncResult BeginConnect(string serverName, int serverPort, AsyncCallback callback, object state) {
			this.serverName = new ServerName(serverName);
			return this.GetSocketExt().BeginConnect(serverName, serverPort, callback, state);
		}

		public void EndConnect(IAsyncResult asyncResult) {
			// Called only for its NotSupportedException check before socketExt is used.
			this.GetSocketExt();
			this.socketExt.EndConnect(asyncResult);
		}

		public IAsyncResult nyzoa(ISocket socket, AsyncCallback callback, object state) {
			throw new NotSupportedException(NoLongerSupportedMessage);
		}

		public EndPoint xclyw(IAsyncResult asyncResult) {
			throw new NotSupportedException(NoLongerSupportedMessage);
		}

		public IAsyncResult midmg(AsyncCallback callback, object state) {
			throw new NotSupportedException(NoLongerSupportedMessage);
		}

		public ISocket xkbdo(IAsyncResult asyncResult) {
			throw new NotSupportedException(NoLongerSupportedMessage);
		}

		/// <summary>
		/// Routes like StartSend, but socketFlags is ignored. Exceptions raised while starting the
		/// send are converted here, and later ones surface in EndSend.
		/// </summary>
		public IAsyncResult BeginSend(byte[] buffer, int offset, int size, SocketFlags socketFlags, AsyncCallback callback, object state) {

			ArraySlice<byte> segment = ArrayUtil.AsMemory<byte>(buffer, offset, size);

			try {

				Task sendTask = this.activeChannel.HasValue ?
					this.activeChannel.GetValue().SendAsync((ArraySegment<byte>)segment) :
					TaskTimeout.TimeoutAfter<int>(this.innerChannel.SendAsync((ArraySegment<byte>)segment), TimeSpan.FromMilliseconds(this.Timeout));

				return HttpLib.AsyncTask.ToAsyncResult(callback, state, sendTask);

			} catch (Tls13Exception e) {
				throw TlsException.umfjs(e);
			}
		}

		public int EndSend(IAsyncResult asyncResult) {
			try {
				return HttpLib.AsyncTask.ExtractResult<int>(asyncResult);
			} catch (Tls13Exception e) {
				throw TlsException.umfjs(e);
			}
		}

		/// <summary>
		/// Unlike Receive, this goes straight to a channel. It does not check the shutdown or
		/// end-of-stream flags or wait for a pending poll read, and without an active channel it
		/// reads from innerChannel with the Timeout limit.
		/// </summary>
		public IAsyncResult BeginReceive(byte[] buffer, int offset, int size, SocketFlags socketFlags, AsyncCallback callback, object state) {

			ArraySlice<byte> segment = ArrayUtil.AsMemory<byte>(buffer, offset, size);

			try {

				Task receiveTask = this.activeChannel.HasValue ?
					this.activeChannel.GetValue().ReceiveAsync((ArraySegment<byte>)segment) :
					TaskTimeout.TimeoutAfter<int>(this.innerChannel.ReceiveAsync((ArraySegment<byte>)segment), TimeSpan.FromMilliseconds(this.Timeout));

				return HttpLib.AsyncTask.ToAsyncResult(callback, state, receiveTask);

			} catch (Tls13Exception e) {
				throw TlsException.umfjs(e);
			}
		}

		public int EndReceive(IAsyncResult asyncResult) {
			try {
				return HttpLib.AsyncTask.ExtractResult<int>(asyncResult);
			} catch (Tls13Exception e) {
				throw TlsException.umfjs(e);
			}
		}

		/// <summary>
		/// Begin/End wrapper around negotiation. agcxn rethrows any negotiation failure.
		/// </summary>
		public IAsyncResult oevvc(AsyncCallback callback, object state) {
			Task negotiation = this.rynez();
			return HttpLib.AsyncTask.ToAsyncResult(callback, state, negotiation);
		}

		public void agcxn(IAsyncResult asyncResult) {
			HttpLib.AsyncTask.ExtractResult(asyncResult);
		}

		public async Task rynez() {
			await TaskExtensions.ConfigureAwait(this.NegotiateCoreAsync(), false);
		}

		public Task<Tls13Result<TlsVersion>> rpkae() {
			return this.NegotiateCoreAsync();
		}

		/// <summary>
		/// Throws InvalidOperationException until an active channel exists, then asks the channel
		/// to send a ticket through ukftg.
		/// </summary>
		public Task yhsnd() {

			// check if the connection was secured, otherwise throw an exception
			if (this.activeChannel.IsEmpty) {
				throw new InvalidOperationException("Cannot send session ticket because the connection has not been secured. Call NegotiateAsync method first.");
			}

			try {
				return this.activeChannel.GetValue().ukftg();
			} catch (Tls13Exception e) {
				throw TlsException.umfjs(e);
			} catch (ObjectDisposedException) {
				throw new OperationCanceledException();
			}
		}

		/// <summary>
		/// Errors raised by StartReceive, such as a receive shutdown, are thrown synchronously, not
		/// through the returned task.
		/// </summary>
		public Task<int> ReceiveAsync(ArraySegment<byte> buffer) {
			return this.StartReceive(buffer.Array, buffer.Offset, buffer.Count);
		}

		public async Task<int> SendAsync(ArraySegment<byte> buffer) {
			try {
				return await TaskExtensions.ConfigureAwait(this.StartSend(buffer.Array, buffer.Offset, buffer.Count), false);
			} catch (Tls13Exception e) {
				throw TlsException.umfjs(e);
			} catch (ObjectDisposedException) {
				throw new OperationCanceledException();
			}
		}

		/// <summary>
		/// Closes only the sending direction, so receives remain possible afterwards.
		/// </summary>
		public async Task ShutdownAsync() {
			try {
				await TaskExtensions.ConfigureAwait(this.ShutdownCoreAsync(SocketShutdown.Send), false);
			} catch (Tls13Exception e) {
				throw TlsException.umfjs(e);
			}
		}

		/// <summary>
		/// Rejects a second call, refreshes and validates the parameters, and builds the
		/// negotiation description. It then publishes the new channel before the handshake is
		/// awaited and links the session state to it through kzjcf. Any Entity other than Client
		/// selects the txvgr role.
		/// </summary>
		private async Task<Tls13Result<TlsVersion>> NegotiateCoreAsync() {

			if (!this.securedFlag.TrySet()) {
				throw new InvalidOperationException("Socket is already secured.");
			}

			this.parameters = this.parameters.thbhu();

			// validate parameters
			this.parameters.jbpvy();

			jlhvt negotiation = this.CreateNegotiationParameters();

			// determine client or server role according to TlsParameters
			ConnectionEnd role = this.hjtib.Entity != TlsConnectionEnd.Client ? ConnectionEnd.txvgr : ConnectionEnd.botwi;

			dwcfb settings = new dwcfb(
				role, this.timeouts, fhfqi.mloza(this.parameters), negotiation.kldmw);

			// instantiate the secure channel
			djwae channel = new djwae(this.innerChannel, this.tlsContext, this.logger, settings);

			// assign the secure channel
			this.channelHolder.idxec = channel;
			this.activeChannel = this.secureChannel = new Optional<nwnjh>(channel);
			this.sessionState.GetValue().kzjcf = channel.wektl;

			Tls13Result<TlsVersion> version = await TaskExtensions.ConfigureAwait(channel.gtfza(negotiation), false);

			// The cipher is logged only when the handshake produced a version.
			if (version.IsValue) {
				iegiq.Log(this.logger, LogLevel.Info, "TLS", "Connection secured using cipher: {0}.", this.awhqm);
			}

			return version;
		}

		/// <summary>
		/// Checks run in order: a receive shutdown throws at once, and end of stream returns a
		/// completed zero without touching the transport.
		/// </summary>
		private Task<int> StartReceive(byte[] buffer, int offset, int size) {

			ArraySlice<byte> segment = ArrayUtil.AsMemory<byte>(buffer, offset, size);

			if (this.receiveShutdownFlag.IsSet) {
				throw new TlsException("Could not receive data. (Receive) channel is invalid/disposed.");
			} else if (this.endOfStreamFlag.IsSet) {
				return TaskHelper.ZeroTask;
			}

			return this.ReceiveAfterPollAsync(buffer, offset, size, segment);
		}

		/// <summary>
		/// An outstanding polling read is awaited before the actual read, limited by timeouts.iroar
		/// when still running. Its value is not used. Without an active channel, the plain socket
		/// is read synchronously and wrapped in a completed task.
		/// </summary>
		private async Task<int> ReceiveAfterPollAsync(byte[] buffer, int offset, int size, ArraySlice<byte> segment) {
			try {
				// if a polling read was initiated, wait until it finishes
				// to be sure that data read order is consistent
				if (this.pendingRead != null) {
					if (this.pendingRead.IsCompleted) {
						await TaskExtensions.ConfigureAwait(this.pendingRead, false);
					} else {
						await TaskExtensions.ConfigureAwait(TaskTimeout.TimeoutAfter<int>(this.pendingRead, this.timeouts.iroar), false);
					}

					this.pendingRead = null;
				}

				int received = await TaskExtensions.ConfigureAwait(
					this.activeChannel.HasValue ?
						this.activeChannel.GetValue().ReceiveAsync((ArraySegment<byte>)segment) :
						TaskExtensions.ToCompletedTask<int>(this.socket.Receive(buffer, offset, size, SocketFlags.None)),
					false);

				// Remembering end of stream makes later receives return 0 at once and Poll return
				// true.
				if (received == 0) {
					this.endOfStreamFlag.TrySet();
				}

				return received;
			} catch (Tls13Exception e) {
				throw TlsException.umfjs(e);
			} catch (ObjectDisposedException) {
				throw new OperationCanceledException();
			}
		}

		/// <summary>
		/// Before negotiation, the inner channel is used with Timeout as a millisecond limit. After
		/// negotiation, the active channel's send is returned without an extra limit here.
		/// </summary>
		private Task<int> StartSend(byte[] buffer, int offset, int size) {

			ArraySlice<byte> segment = ArrayUtil.AsMemory<byte>(buffer, offset, size);

			if (!this.activeChannel.HasValue) {
				return TaskTimeout.TimeoutAfter<int>(this.innerChannel.SendAsync((ArraySegment<byte>)segment), TimeSpan.FromMilliseconds(this.Timeout));
			}

			return this.activeChannel.GetValue().SendAsync((ArraySegment<byte>)segment);
		}

		/// <summary>
		/// Receive only sets the flag and sends nothing. Send and Both shut down the active channel
		/// or, without one, the plain socket through rnjtp.tffhl. The finally block marks receive
		/// as shut down for Both even if the shutdown throws.
		/// </summary>
		private async Task ShutdownCoreAsync(SocketShutdown how) {
			try {
				if (how == SocketShutdown.Receive) {
					this.receiveShutdownFlag.TrySet();
					return;
				}

				if (this.activeChannel.HasValue) {
					await TaskExtensions.ConfigureAwait(this.activeChannel.GetValue().ShutdownAsync(), false);
				} else {
					rnjtp.tffhl(() => this.socket.Shutdown(how));
				}
			} finally {
				if (how == SocketShutdown.Both) {
					this.receiveShutdownFlag.TrySet();
				}
			}
		}

		/// <summary>
		/// Async counterpart of Close, with the same order of steps and the same ownership rule for
		/// the TlsSocket.
		/// </summary>
		public async Task DisposeAsync() {
			try {
				this.DeactivateChannel();

				if (this.secureChannel.HasValue) {
					await TaskExtensions.ConfigureAwait(this.secureChannel.GetValue().DisposeAsync(), false);
				} else {
					this.socket.Close();
				}

				if (this.ownsTlsSocket) {
					await TaskExtensions.ConfigureAwait(this.tlsSocket.CloseAsync(), false);
				}
			} catch (Tls13Exception e) {
				throw TlsException.umfjs(e);
			}
		}

		#endregion

		#region ISslHost implementation

		/// <summary>
		/// Returns ChannelBinding.eldfh for an inactive channel, an unknown type, or a missing leaf
		/// certificate. For tls-server-end-point it takes the leaf certificate of nayun and calls
		/// znuxc with zgxdx.kqqzu.
		/// </summary>
		public ChannelBinding vfmpm(zgxdx bindingSpecification) {

			if (bindingSpecification == null) {
				throw new ArgumentNullException("bindingSpecification");
			}

			ChannelBindingType bindingType = bindingSpecification.rfgwp;

			// if there is no encryption, return default object
			if (!this.ovyud) {
				return ChannelBinding.eldfh(bindingSpecification);
			}

			// we currently support only the "tls-server-end-point" channel binding type,
			// which effectively corresponds to the leaf certificate from the server-side certificate chain

			if (bindingType == ChannelBindingType.TlsServerEndPoint) {

				CertificateChain chain = this.nayun;

				// return default if the leaf certificate wasn't found
				if (chain == null || chain.LeafCertificate == null) {
					return ChannelBinding.eldfh(bindingSpecification);
				}

				// get binding from the leaf certificate
				return chain.LeafCertificate.znuxc(zgxdx.kqqzu);

			} else {
				// unknown binding type... return default
				return ChannelBinding.eldfh(bindingSpecification);
			}
		}

		/// <summary>
		/// True only with an active channel and a type listed in SupportedChannelBindingTypes, so
		/// it can be true while vfmpm still returns the default because no leaf certificate exists.
		/// </summary>
		public bool rwlqd(zgxdx bindingSpecification) {

			if (bindingSpecification == null) {
				throw new ArgumentNullException("bindingSpecification");
			}

			// just check if the channel has encryption and if requested channel binding is supported
			return this.ovyud && SupportedChannelBindingTypes.bofex(bindingSpecification.rfgwp);
		}

		#endregion

		/// <summary>
		/// Get channel binding as instructed by ChannelBindingType.
		/// 
		/// Currently only ChannelBindingType.TlsServerEndPoint supported as specified by RFC5929 section 4
		/// Check HasChannelBinding for runtime support before using this method
		/// </summary>
		public ChannelBinding GetChannelBinding(ChannelBindingType bindingType) {
			// Wraps the type with zgxdx.ypufs and defers to vfmpm.
			return this.vfmpm(zgxdx.ypufs(bindingType));
		}

		/// <summary>
		/// Check to see if the object currently has the required channel binding available
		/// 
		/// Currently only ChannelBindingType.TlsServerEndPoint supported as specified by RFC5929 section 4
		/// </summary>
		public bool HasChannelBinding(ChannelBindingType bindingType) {
			// Wraps the type with zgxdx.ypufs and defers to rwlqd.
			return this.rwlqd(zgxdx.ypufs(bindingType));
		}
	}
}
