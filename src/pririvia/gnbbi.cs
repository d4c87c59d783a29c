/*
 * Runs one SSH transport session over a socket channel. It exchanges identification lines, drives
 * key exchange through a negotiation object, routes each received packet to transport handling,
 * negotiation, authentication or the connection layer, and serializes, encodes and writes outgoing
 * packets under a send lock. dcaap starts the session by sending the local identification and
 * starting a receive loop and a delayed-send loop. The receive loop reads until the buffer holds
 * the byte count that the last processing step asked for, then processes again; a count of zero
 * ends it. Mutable state such as sessionState, the active negotiation and authentication, byte
 * counters and tick stamps is shared through syncRoot, and a 20-second timer runs
 * TimeoutCheckAsync for timeouts, renegotiation and keep-alives. StopSessionCoreAsync tears the
 * session down in a fixed order, and DisposeAsync then releases encoders, buffers and the
 * connection layer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Rebex.Net.Protocol;

namespace pririvia
{
	/// <summary>
	/// The base class of SSH sessions.
	/// </summary>
	internal abstract class gnbbi : ssxpg, ytzxs
	{
		/// <summary>
		/// Pairs a packet held back during key exchange with the negotiation it must wait for;
		/// DelayedSendLoopAsync awaits that negotiation's vdwzf task before sending the packet.
		/// </summary>
		private struct DelayedPacket
		{
			/// <exclude/>
			[ommug]
			public Packet Packet;
			/// <exclude/>
			[ommug]
			public qxzhu Negotiation;

			public DelayedPacket(Packet packet, qxzhu negotiation)
			{
				Packet = packet;
				Negotiation = negotiation;
			}
		}

		/// <summary>
		/// Outcome of dispatching one packet. ProcessSafeAsync keeps reading only on myrps; hlzhr
		/// (peer disconnect) and hnbos (unexpected packet) stop the session with an Info log, and
		/// jwota, the default value, stops it as an unexpected result.
		/// </summary>
		internal enum diwko
		{
			jwota,
			myrps,
			hlzhr,
			hnbos
		}

		/// <summary>
		/// Session states in lifecycle order: hhrix before dcaap, nmmto while waiting for the
		/// remote identification, qpeaa before keys are in effect, lxpzk after a key exchange,
		/// gfuqe after a disconnect was received, xspqa once closed. SendDisconnectAsync compares
		/// states by range, so the declaration order must not change.
		/// </summary>
		internal enum miutx
		{
			hhrix,
			nmmto,
			qpeaa,
			lxpzk,
			gfuqe,
			xspqa
		}

		/// <summary>
		/// Why StopSessionCoreAsync was called. Receive and Send callers return at once if a stop
		/// is already running, while Dispose and Disconnect wait for it; Disconnect also records no
		/// stop cause.
		/// </summary>
		private enum StopReason
		{
			None,
			Send,
			Receive,
			Dispose,
			Disconnect
		}

		/// <summary>
		/// Carries one read round from ReceiveLoopAsync to ProcessReceivedAsync. Received holds
		/// only the bytes read in this round, Buffer spans the receive buffer from offset 0 to the
		/// new end of data, and Error is the exception the read threw, if any. A single instance is
		/// reused for every round of the loop.
		/// </summary>
		private class ReceiveResult
		{
			private const int NoLength = -1;

			[ommug]
			private ArraySlice<byte> received;

			[ommug]
			private ArraySlice<byte> buffer;

			public int RequiredLength
			{
				get;
				private set;
			}

			public Exception Error
			{
				get;
				private set;
			}

			public ArraySlice<byte> Received
			{
				get
				{
					return received;
				}
			}

			public ArraySlice<byte> Buffer
			{
				get
				{
					return buffer;
				}
			}

			public ReceiveResult()
			{
				buffer = ArraySlice<byte>.Empty;
				received = ArraySlice<byte>.Empty;
				RequiredLength = NoLength;
			}

			public bool HasError()
			{
				return Error != null;
			}

			public void Set(ArraySlice<byte> receivedData, ArraySlice<byte> bufferData, int requiredLength, Exception error = null)
			{
				buffer = bufferData;
				received = receivedData;
				Error = error;
			}
		}

		/// <summary>
		/// Timer period in milliseconds. Timeouts are therefore checked in 20-second steps: with a
		/// 30-second initialization timeout, the check at 20 seconds sees too little idle time and
		/// the one at 40 seconds closes the session.
		/// </summary>
		private const int TimerPeriod = 20000;

		/// <summary>
		/// Seconds without any traffic allowed while the remote identification is awaited (state
		/// nmmto).
		/// </summary>
		private const int InitializationTimeout = 30;

		/// <summary>
		/// Seconds without any traffic allowed while a negotiation is active.
		/// </summary>
		private const int NegotiationTimeout = 120;

		/// <summary>
		/// Headroom added to the send buffer beyond the plain packet length, since the encoder's
		/// output can be longer than its input. It also caps the identification line: 8192 bytes
		/// buffered without a line feed are rejected.
		/// </summary>
		private const int ReserveSize = 8192;

		/// <summary>
		/// Guards the mutable session fields. It is held only for short reads and writes and never
		/// across an await, which C# does not allow inside a lock.
		/// </summary>
		private readonly object syncRoot;

		private readonly ISocketChannel transport;

		private readonly Type sourceType;

		private readonly int sourceId;

		private readonly piwub kind;

		private readonly string peerName;

		private readonly Rebex.LogLevel packetLogLevel;

		/// <summary>
		/// Created disabled; dcaap arms it to fire every TimerPeriod milliseconds.
		/// </summary>
		private readonly Timer timer;

		/// <summary>
		/// Lets only one TimeoutCheckAsync body run at a time; it is released in that method's
		/// finally block.
		/// </summary>
		private readonly AtomicFlag timeoutCheckGate;

		private Task timeoutCheckTask;

		private readonly int sessionNumber;

		private Rebex.Net.SshCipher negotiatedCipher;

		private readonly int startTickCount;

		private readonly DateTime startTime;

		private readonly EndPoint localEndPoint;

		private readonly EndPoint remoteEndPoint;

		/// <summary>
		/// Total length of the packet being assembled. Zero means the header has not been decoded
		/// yet; it returns to zero after each successful dispatch.
		/// </summary>
		private int packetLength;

		/// <summary>
		/// Incoming bytes. nkkoq marks the first unprocessed byte and kmzrg the end of the received
		/// data; ProcessSafeAsync advances nkkoq past each consumed packet with sklwb.
		/// </summary>
		private readonly PacketStream receiveBuffer;

		private PacketEncoder receiveCipher;

		/// <summary>
		/// Serializes packet encoding and transport writes. StopSessionCoreAsync takes it too, so
		/// no write is in flight when the transport is disposed.
		/// </summary>
		private readonly CleanupHelper sendLock;

		/// <summary>
		/// Single ignore packet with a 4-byte payload, reused for keep-alives and randomized before
		/// each send.
		/// </summary>
		private readonly MSG_IGNORE keepAlivePacket;

		private readonly PacketBuffer sendBuffer;

		/// <summary>
		/// Encoder output buffer. It is reallocated only when too small, so it keeps its largest
		/// size.
		/// </summary>
		private byte[] sendData;

		private PacketEncoder sendCipher;

		private miutx sessionState;

		private etdgt sessionStatus;

		private string remoteVersion;

		private readonly string localVersion;

		private int maxPacketSize;

		/// <summary>
		/// Set by ParseRemoteVersion for some peer versions; TimeoutCheckAsync then never starts a
		/// renegotiation.
		/// </summary>
		private bool renegotiationDisabled;

		/// <summary>
		/// Raw identification bytes without the line ending. Both are handed to negotiation.rmcal,
		/// so they must hold exactly the bytes that were sent and received.
		/// </summary>
		private byte[] remoteIdentification;

		private byte[] localIdentification;

		/// <summary>
		/// Exchange hash of the first key exchange. It is set once; its being non-null marks every
		/// later KEXINIT as a renegotiation.
		/// </summary>
		private byte[] sessionId;

		/// <summary>
		/// Both KEXINIT messages live only during a negotiation and are cleared in
		/// CompleteNegotiationAsync. A remote KEXINIT that is already stored makes a second one a
		/// protocol error.
		/// </summary>
		private MSG_KEXINIT localKexInit;

		private MSG_KEXINIT remoteKexInit;

		private Rebex.Net.SshEntityInfo remoteInfo;

		private MSG_EXT_INFO extensionInfo;

		/// <summary>
		/// The running negotiation, or null. StartNegotiationAsync returns the existing one instead
		/// of starting another, so peer, timer and caller triggers all share it.
		/// </summary>
		private qxzhu activeNegotiation;

		private hpphe activeAuthentication;

		private PooledService connectionLayer;

		/// <summary>
		/// Millisecond stamps from Environment.TickCount. Timeouts take (now - stamp) / 1000 with
		/// unchecked int subtraction, which stays correct across the tick counter's wraparound for
		/// spans below about 24 days.
		/// </summary>
		private int lastKeyExchangeTick;

		private int lastActivityTick;

		private int lastDataTick;

		/// <summary>
		/// Plain bytes since the last negotiation started or ended. Sent packets always count;
		/// received bytes count only in state lxpzk. Compared against renegotiationBytes.
		/// </summary>
		private long transferredBytes;

		/// <summary>
		/// strictKeyExchange is the mode handed to new negotiations, taken from ligrf when the
		/// peer's first KEXINIT asks for it. strictKeyExchangeActive makes ignore, debug and
		/// unknown packets fatal until the first key exchange completes.
		/// </summary>
		private bool strictKeyExchange;

		private bool strictKeyExchangeActive;

		/// <summary>
		/// Records whether any other packet came before the first KEXINIT; a strict-mode KEXINIT
		/// received after one is rejected.
		/// </summary>
		private bool nonKexPacketReceived;

		private bool kexInitReceived;

		private Rebex.ILogWriter logWriter;

		private bool dataOnlyInactivity;

		private int inactivityTimeout;

		private int keepAlivePeriod;

		private int authenticationTimeout;

		private int renegotiationPeriod;

		private long renegotiationBytes;

		/// <summary>
		/// Starts as the notStartedTask sentinel so StopSessionCoreAsync can tell whether a receive
		/// loop exists to wait for.
		/// </summary>
		private Task receiveTask;

		private readonly nsnfo lifetime;

		private object tag;

		private CancellationTokenSource cancellation;

		private bool peerAuthenticated;

		private readonly epidi packetReader;

		/// <summary>
		/// Turns a lifetime failure into a non-local SshException with problem mdzcw, keeping the
		/// original as the inner exception; passed to lifetime.ngylm before each send attempt.
		/// </summary>
		private static readonly Func<Exception, Exception> wrapSendError = ex => new Rebex.Net.SshException(false, SshProblem.mdzcw, ex.Message, ex);

		/// <summary>
		/// Compared by reference only; StopSessionCoreAsync skips awaiting the receive loop while
		/// receiveTask still holds it.
		/// </summary>
		private static readonly Task notStartedTask = TaskHelper.FromException(new InvalidOperationException("Session not started!"));

		private readonly CancellationTokenSource timerCancellation;

		/// <summary>
		/// Canceled by StopSessionCoreAsync so a pending transport read ends without waiting for
		/// data.
		/// </summary>
		private readonly CancellationTokenSource receiveCancellation;

		private readonly lzqqj<DelayedPacket> delayedPackets;

		private Task delayedSendTask;

		/// <summary>
		/// Message numbers at or above this value are high-level. They are refused before keys are
		/// in effect and wait while a negotiation runs; lower numbers go through.
		/// </summary>
		private const int FirstHighLevelPacket = 50;

		private EventHandler initializedHandler;

		private EventHandler authenticatedHandler;

		private EventHandler<ncsst<Exception>> closedHandler;

		/// <summary>
		/// Copied into strictKeyExchange when the peer's first KEXINIT requests strict key
		/// exchange.
		/// </summary>
		internal abstract bool ligrf
		{
			get;
		}

		/// <summary>
		/// Occurs when the first key exchange has been completed.
		/// </summary>
		/// <threadsafety static="true" instance="true" />
		public event EventHandler irizf
		{
			add
			{
				// Lock-free subscription. The delegate is combined from a snapshot and swapped in
				// only if the field still holds that snapshot; otherwise the loop retries with the
				// value another thread stored.
				EventHandler eventHandler = initializedHandler;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange(ref initializedHandler, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler eventHandler = initializedHandler;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange(ref initializedHandler, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
		}

		/// <summary>
		/// Occurs once authentication procedure has been completed successfully.
		/// </summary>
		/// <threadsafety static="true" instance="true" />
		public event EventHandler rzzvl
		{
			add
			{
				EventHandler eventHandler = authenticatedHandler;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange(ref authenticatedHandler, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler eventHandler = authenticatedHandler;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange(ref authenticatedHandler, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
		}

		/// <summary>
		/// Occurs when the session has been closed.
		/// </summary>
		/// <threadsafety static="true" instance="true" />
		[Obsolete("The event is deprecated, and it is not raised.", true)]
		public event EventHandler<ncsst<Exception>> wvafu
		{
			add
			{
				EventHandler<ncsst<Exception>> eventHandler = closedHandler;
				EventHandler<ncsst<Exception>> eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler<ncsst<Exception>> value2 = (EventHandler<ncsst<Exception>>)Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange(ref closedHandler, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler<ncsst<Exception>> eventHandler = closedHandler;
				EventHandler<ncsst<Exception>> eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler<ncsst<Exception>> value2 = (EventHandler<ncsst<Exception>>)Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange(ref closedHandler, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
		}

		/// <summary>
		/// Creates a negotiation for the given remote version and strict flag; only
		/// StartNegotiationAsync calls it.
		/// </summary>
		internal abstract qxzhu xonbh(string p0, bool p1);

		internal abstract dpwzn toyln(string p0, string p1);

		/// <summary>
		/// Creates an authentication object. It is called on a service request and, for kind 0,
		/// after a key exchange that finds none active.
		/// </summary>
		internal abstract hpphe lshct();

		/// <summary>
		/// Gets information about the remote host.
		/// </summary>
		public Rebex.Net.SshEntityInfo ubnmc()
		{
			// Updated from every remote KEXINIT, so after a renegotiation it reflects the latest
			// one.
			return remoteInfo;
		}

		/// <summary>
		/// Gets the session number.
		/// </summary>
		public int vkhce
		{
			get
			{
				return sessionNumber;
			}
		}

		/// <summary>
		/// Gets the encryption parameters used for communication.
		/// </summary>
		public Rebex.Net.SshCipher qhxoo
		{
			get
			{
				Rebex.Net.SshCipher result;
				lock (syncRoot)
				{
					result = negotiatedCipher;
				}
				// Before any negotiation has produced a cipher, the azdhq default is returned
				// instead of null.
				return result ?? Rebex.Net.SshCipher.azdhq;
			}
		}

		/// <summary>
		/// Gets or sets the tag of current SSH session. The data is not interpreted by the underlying layer.
		/// </summary>
		public object cyptq
		{
			get
			{
				lock (syncRoot)
				{
					return tag;
				}
			}
			set
			{
				lock (syncRoot)
				{
					tag = value;
				}
			}
		}

		/// <summary>
		/// Gets the version of the remote SSH connection endpoint.
		/// </summary>
		public string smjzk
		{
			get
			{
				return remoteVersion;
			}
		}

		/// <summary>
		/// Gets the exchange hash acquired during the first successful key exchange.
		/// </summary>
		public byte[] gcjpl
		{
			get
			{
				lock (syncRoot)
				{
					return sessionId;
				}
			}
		}

		/// <summary>
		/// Gets the key exchange init received from the remote side during the ongoing negotiation (or <see langword="null" /> if no negotiation is in progress).
		/// </summary>
		internal MSG_KEXINIT jpyah
		{
			get
			{
				lock (syncRoot)
				{
					return remoteKexInit;
				}
			}
		}

		/// <summary>
		/// Gets the last received extension info (or <see langword="null" /> if not available).
		/// </summary>
		internal MSG_EXT_INFO qmqal
		{
			get
			{
				lock (syncRoot)
				{
					return extensionInfo;
				}
			}
		}

		/// <summary>
		/// Gets the local endpoint.
		/// </summary>
		public EndPoint fbnft
		{
			get
			{
				return localEndPoint;
			}
		}

		/// <summary>
		/// Gets the remote endpoint.
		/// </summary>
		public EndPoint hbsfb
		{
			get
			{
				return remoteEndPoint;
			}
		}

		/// <summary>
		/// Gets <see cref="T:System.Threading.CancellationTokenSource" /> instance of current session. If must be used every time session is waiting for some response and
		/// or that wait operation should be able to be canceled/breached.
		/// </summary>
		protected internal CancellationTokenSource chsne
		{
			get
			{
				lock (syncRoot)
				{
					return cancellation;
				}
			}
			private set
			{
				lock (syncRoot)
				{
					cancellation = value;
				}
			}
		}

		/// <summary>
		/// Returns no dependencies until authentication has installed a connection layer.
		/// </summary>
		ihqgd[] ssxpg.ppspf()
		{
			PooledService connection;
			lock (syncRoot)
			{
				connection = connectionLayer;
			}
			if (connection != null)
			{
				return connectionLayer.GetDependencies();
			}
			return PooledService.NoDependencies;
		}

		object ssxpg.cjugm
		{
			// Non-null only when the connection layer is an odsyq, in which case its womap result
			// is returned.
			get
			{
				odsyq value;
				lock (syncRoot)
				{
					value = connectionLayer as odsyq;
				}
				if (value != null)
				{
					return value.womap();
				}
				return null;
			}
		}

		etdgt ssxpg.dzyxk
		{
			get
			{
				return sessionStatus;
			}
		}

		DateTime ssxpg.siqmb
		{
			get
			{
				return startTime;
			}
		}

		/// <summary>
		/// Converts the last activity tick to wall time. Example: with startTickCount 1000 and
		/// lastActivityTick 61000, the result is startTime plus 60 seconds.
		/// </summary>
		DateTime ssxpg.axrel
		{
			get
			{
				int val;
				lock (syncRoot)
				{
					val = lastActivityTick;
				}
				return startTime.AddMilliseconds(val - startTickCount);
			}
		}

		/// <summary>
		/// Gets a task that completes when the session is closed.
		/// </summary>
		public Task ciaiv
		{
			get
			{
				return lifetime.hosob;
			}
		}

		/// <summary>
		/// Gets the stop session cause.
		/// </summary>
		public Exception mbutg
		{
			get
			{
				return lifetime.ynirg.oqxwy(null);
			}
		}

		/// <summary>
		/// Gets or sets the current logger.
		/// </summary>
		public Rebex.ILogWriter yytnh
		{
			get
			{
				return logWriter;
			}
			set
			{
				logWriter = value;
			}
		}

		/// <summary>
		/// Gets or sets the timeout (in seconds) after which the session is closed due to inactivity. Values below 10 disable the check.
		/// </summary>
		public int keezh
		{
			get
			{
				lock (syncRoot)
				{
					return inactivityTimeout;
				}
			}
			set
			{
				lock (syncRoot)
				{
					inactivityTimeout = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether only channel data traffic is taken into account when checking the inactivity timeout.
		/// </summary>
		public bool krooa
		{
			get
			{
				lock (syncRoot)
				{
					return dataOnlyInactivity;
				}
			}
			set
			{
				lock (syncRoot)
				{
					dataOnlyInactivity = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the period of inactivity (in seconds) after which a keep alive packet is sent. Values below 10 disable the feature.
		/// </summary>
		public int jzsxk
		{
			get
			{
				lock (syncRoot)
				{
					return keepAlivePeriod;
				}
			}
			set
			{
				lock (syncRoot)
				{
					keepAlivePeriod = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the time (in seconds) after the key exchange after which a session that is not yet authenticated is closed.
		/// Values below 10 disable the check.
		/// </summary>
		public int ycluq
		{
			get
			{
				lock (syncRoot)
				{
					return authenticationTimeout;
				}
			}
			set
			{
				lock (syncRoot)
				{
					authenticationTimeout = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the period (in seconds) after which the keys are renegotiated. Values below 10 disable periodic renegotiation.
		/// </summary>
		public int cqnha
		{
			get
			{
				lock (syncRoot)
				{
					return renegotiationPeriod;
				}
			}
			set
			{
				lock (syncRoot)
				{
					renegotiationPeriod = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the number of transferred bytes after which the keys are renegotiated. Zero or a negative value disables this renegotiation.
		/// </summary>
		public long dtkah
		{
			get
			{
				lock (syncRoot)
				{
					return renegotiationBytes;
				}
			}
			set
			{
				lock (syncRoot)
				{
					renegotiationBytes = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the maximum size of a received SSH packet (in bytes). The default value is 131072.
		/// </summary>
		public int xzmpn
		{
			get
			{
				lock (syncRoot)
				{
					return maxPacketSize;
				}
			}
			set
			{
				lock (syncRoot)
				{
					maxPacketSize = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether peer's authentication has been done. This functionality is expected to be used internally by the library only.
		/// </summary>
		public bool zhceh
		{
			get
			{
				lock (syncRoot)
				{
					return peerAuthenticated;
				}
			}
			set
			{
				lock (syncRoot)
				{
					peerAuthenticated = value;
				}
			}
		}

		/// <summary>
		/// Client-kind logging. With kind skjwq the session number is prefixed, e.g. "Session 3:
		/// Key exchange finished."; other kinds write the message as is.
		/// </summary>
		private void WriteLog(Rebex.LogLevel level, string message)
		{
			string text = message;
			if (kind == piwub.skjwq)
			{
				text = StringUtil.Format("Session {0}: {1}", sessionNumber, message);
			}
			logWriter.Write(level, sourceType, sourceId, "SSH", text);
		}

		/// <summary>
		/// Every public log helper first checks that a writer exists and that the level reaches its
		/// threshold, so messages below it are never formatted.
		/// </summary>
		public void rdyte(Rebex.LogLevel p0, string p1)
		{
			if (logWriter != null && (int)p0 >= (int)logWriter.Level)
			{
				WriteLog(p0, p1);
			}
		}

		public void fombk(Rebex.LogLevel p0, string p1, params object[] p2)
		{
			if (logWriter != null && (int)p0 >= (int)logWriter.Level)
			{
				WriteLog(p0, StringUtil.FormatOptional(p1, p2));
			}
		}

		public void sglbh(Rebex.LogLevel p0, string p1, object p2)
		{
			if (logWriter != null && (int)p0 >= (int)logWriter.Level)
			{
				WriteLog(p0, StringUtil.Format(p1, p2));
			}
		}

		/// <summary>
		/// With the Conditional attribute, calls to this method and to Trace are removed unless
		/// SSH_CHECKED_BUILD is defined.
		/// </summary>
		[Conditional("SSH_CHECKED_BUILD")]
		private void TraceLog<T>(Rebex.LogLevel level, string format, T argument)
		{
			if (logWriter != null && (int)level >= (int)logWriter.Level)
			{
				WriteLog(level, StringUtil.Format(format, argument));
			}
		}

		[Conditional("SSH_CHECKED_BUILD")]
		private void Trace(Rebex.LogLevel level, string message)
		{
			if (logWriter != null && (int)level >= (int)logWriter.Level)
			{
				WriteLog(level, message);
			}
		}

		public void fuxnm(Rebex.LogLevel p0, string p1, object p2, object p3)
		{
			if (logWriter != null && (int)p0 >= (int)logWriter.Level)
			{
				WriteLog(p0, StringUtil.Format(p1, p2, p3));
			}
		}

		public void jvtgd(Rebex.LogLevel p0, string p1, object p2, object p3, object p4)
		{
			if (logWriter != null && (int)p0 >= (int)logWriter.Level)
			{
				WriteLog(p0, StringUtil.Format(p1, p2, p3, p4));
			}
		}

		/// <summary>
		/// The aoozq, yveee, blcti, ertum and pymrt helpers log only for kind skjwq, so shared code
		/// can emit messages that only that side records.
		/// </summary>
		public void aoozq(Rebex.LogLevel p0, string p1)
		{
			if (kind == piwub.skjwq && logWriter != null && (int)p0 >= (int)logWriter.Level)
			{
				WriteLog(p0, p1);
			}
		}

		public void yveee(Rebex.LogLevel p0, string p1, object p2)
		{
			if (kind == piwub.skjwq && logWriter != null && (int)p0 >= (int)logWriter.Level)
			{
				WriteLog(p0, StringUtil.Format(p1, p2));
			}
		}

		public void blcti(Rebex.LogLevel p0, string p1, object p2, object p3)
		{
			if (kind == piwub.skjwq && logWriter != null && (int)p0 >= (int)logWriter.Level)
			{
				WriteLog(p0, StringUtil.Format(p1, p2, p3));
			}
		}

		public void ertum(Rebex.LogLevel p0, string p1, object p2, object p3, object p4)
		{
			if (kind == piwub.skjwq && logWriter != null && (int)p0 >= (int)logWriter.Level)
			{
				WriteLog(p0, StringUtil.Format(p1, p2, p3, p4));
			}
		}

		public void pymrt(Rebex.LogLevel p0, string p1, params object[] p2)
		{
			if (kind == piwub.skjwq && logWriter != null && (int)p0 >= (int)logWriter.Level)
			{
				WriteLog(p0, StringUtil.FormatOptional(p1, p2));
			}
		}

		/// <summary>
		/// The qvqya, bkbxh, ggzdh, zerlg and swwlo helpers log only for kind 0.
		/// </summary>
		public void qvqya(Rebex.LogLevel p0, string p1)
		{
			if ((int)kind == 0 && logWriter != null && (int)p0 >= (int)logWriter.Level)
			{
				WriteLog(p0, p1);
			}
		}

		public void bkbxh(Rebex.LogLevel p0, string p1, object p2)
		{
			if ((int)kind == 0 && logWriter != null && (int)p0 >= (int)logWriter.Level)
			{
				WriteLog(p0, StringUtil.Format(p1, p2));
			}
		}

		public void ggzdh(Rebex.LogLevel p0, string p1, object p2, object p3)
		{
			if ((int)kind == 0 && logWriter != null && (int)p0 >= (int)logWriter.Level)
			{
				WriteLog(p0, StringUtil.Format(p1, p2, p3));
			}
		}

		public void zerlg(Rebex.LogLevel p0, string p1, object p2, object p3, object p4)
		{
			if ((int)kind == 0 && logWriter != null && (int)p0 >= (int)logWriter.Level)
			{
				WriteLog(p0, StringUtil.Format(p1, p2, p3, p4));
			}
		}

		public void swwlo(Rebex.LogLevel p0, string p1, params object[] p2)
		{
			if ((int)kind == 0 && logWriter != null && (int)p0 >= (int)logWriter.Level)
			{
				WriteLog(p0, StringUtil.FormatOptional(p1, p2));
			}
		}

		/// <summary>
		/// Writes under a caller-supplied source type, id and category instead of the session's
		/// own, and without the session-number prefix.
		/// </summary>
		internal void ubjcg(Rebex.LogLevel p0, Type p1, int p2, string p3, string p4, params object[] p5)
		{
			if (logWriter != null && (int)p0 >= (int)logWriter.Level)
			{
				logWriter.Write(p0, p1, p2, p3, StringUtil.FormatOptional(p4, p5));
			}
		}

		/// <summary>
		/// Builds an SshException for a problem and logs it at Info with a prefix chosen by
		/// problem. Example: PacketParseError with "Bad length." logs "Protocol error. Bad
		/// length.", while the exception message stays "Bad length.". p2 is the exception's first
		/// constructor argument, and the exception is marked with cjdgr before it is returned.
		/// </summary>
		internal Rebex.Net.SshException qabkm(SshProblem p0, string p1, bool p2 = true)
		{
			string format;
			switch (p0)
			{
			case SshProblem.PacketParseError:
				format = "Protocol error. {0}";
				break;
			case SshProblem.andnk:
				format = "Key exchange failed. {0}";
				break;
			case SshProblem.bfkcq:
				format = "Disconnecting. {0}";
				break;
			case SshProblem.fuxrn:
			case SshProblem.wopwx:
			case SshProblem.uabbf:
			case SshProblem.mdzcw:
				format = "{0}";
				break;
			default:
				format = "Unexpected error. {0}";
				break;
			}
			sglbh(Rebex.LogLevel.Info, format, p1);
			Rebex.Net.SshException exception = new Rebex.Net.SshException(p2, p0, p1);
			exception.cjdgr();
			return exception;
		}

		/// <summary>
		/// Sends the identification, then moves to qpeaa so SendDisconnectAsync frames the
		/// disconnect as an SSH packet instead of raw text. Only when the local endpoint is an IPv4
		/// loopback address is there a 50 ms pause before the disconnect.
		/// </summary>
		protected async Task nrtdp(string description, int reasonCode)
		{
			await TaskExtensions.ConfigureAwait(SendIdentificationAsync(), false);
			lock (syncRoot)
			{
				sessionState = miutx.qpeaa;
			}
			IPEndPoint endPoint = localEndPoint as IPEndPoint;
			if (endPoint != null)
			{
				IPAddress address = endPoint.Address;
				if (address != null && address.AddressFamily == AddressFamily.InterNetwork && IPAddress.IsLoopback(address))
				{
					await TaskExtensions.ConfigureAwait(TaskHelper.Delay(50), false);
				}
			}
			await TaskExtensions.ConfigureAwait(SendDisconnectAsync(description, (SshProblem)reasonCode), false);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="gnbbi" /> class.
		/// </summary>
		/// <param name="rawChannel">The transport channel.</param>
		/// <param name="localEndPoint">Local end point.</param>
		/// <param name="remoteEndPoint">Remote end point.</param>
		/// <param name="sourceType">The instance type of the current session.</param>
		/// <param name="sourceId">The unique identifier corresponding to the <c paramref="sourceType"/>.</param>
		/// <param name="sessionNumber">The session number.</param>
		/// <param name="kind">Kind of the session.</param>
		/// <param name="parameters">The session parameters.</param>
		internal gnbbi(ISocketChannel rawChannel, EndPoint localEndPoint, EndPoint remoteEndPoint, Type sourceType, int sourceId, int sessionNumber, piwub kind, Rebex.Net.SshParameters parameters)
		{
			if (rawChannel == null)
			{
				throw new ArgumentNullException("rawChannel");
			}
			// The unsigned cast rejects negative values as well, so kind must be 0, 1 or 2.
			if ((uint)kind > 2u)
			{
				throw new ArgumentOutOfRangeException("kind");
			}
			syncRoot = new object();
			startTime = DateTime.UtcNow;
			// All tick stamps start equal, so idle, authentication and renegotiation periods are
			// measured from construction until traffic or a key exchange moves them.
			startTickCount = (lastActivityTick = (lastDataTick = (lastKeyExchangeTick = Environment.TickCount)));
			transport = rawChannel;
			this.sourceType = sourceType;
			this.sourceId = sourceId;
			this.kind = kind;
			peerName = (((int)kind == 0) ? "server" : "client");
			// Per-packet log lines use Debug for kind 0 and Verbose for the other kinds.
			packetLogLevel = ((int)kind == 0) ? Rebex.LogLevel.Debug : Rebex.LogLevel.Verbose;
			localVersion = parameters.kxrsm();
			this.localEndPoint = localEndPoint;
			this.remoteEndPoint = remoteEndPoint;
			this.sessionNumber = sessionNumber;
			receiveBuffer = new PacketStream();
			// Both directions start with none encoders; tbhgt and mnzsb install negotiated
			// encoders later.
			receiveCipher = new NoneEncoder
			{
				UsePooledBuffers = true
			};
			sendLock = new CleanupHelper();
			sendBuffer = new PacketBuffer();
			sendData = new byte[0];
			sendCipher = new NoneEncoder
			{
				UsePooledBuffers = true
			};
			keepAlivePacket = new MSG_IGNORE(new byte[4]);
			// Due time -1 creates the timer disabled; dcaap arms it.
			timer = new Timer(OnTimer, null, -1, TimerPeriod);
			timeoutCheckGate = new AtomicFlag();
			timeoutCheckTask = TaskHelper.CompletedTask;
			sessionStatus = etdgt.qwvbt;
			maxPacketSize = 131072;
			cancellation = new CancellationTokenSource();
			receiveCancellation = new CancellationTokenSource();
			timerCancellation = new CancellationTokenSource();
			receiveTask = notStartedTask;
			delayedSendTask = TaskHelper.CompletedTask;
			lifetime = new nsnfo();
			// For kind fejek the lifetime is started here; the other kinds start it in dcaap.
			if (this.kind == piwub.fejek)
			{
				lifetime.jbiny();
			}
			packetReader = new epidi(ArraySlice<byte>.Empty);
			delayedPackets = new lzqqj<DelayedPacket>();
		}

		/// <summary>
		/// Closes the current send encoder before replacing it, so the old one must not be used
		/// after this call. mnzsb does the same for the receive side.
		/// </summary>
		internal void tbhgt(PacketEncoder p0)
		{
			PacketEncoder previous = sendCipher;
			if (previous != null)
			{
				previous.Close();
			}
			sendCipher = p0;
		}

		internal PacketEncoder mxewn
		{
			get
			{
				return sendCipher;
			}
		}

		internal void mnzsb(PacketEncoder p0)
		{
			if (receiveCipher != null)
			{
				receiveCipher.Close();
			}
			receiveCipher = p0;
		}

		internal PacketEncoder amyox
		{
			get
			{
				return receiveCipher;
			}
		}

		internal Task fcsrj(Packet p0)
		{
			return SendPacketCoreAsync(p0, null);
		}

		/// <summary>
		/// Each pass waits for any pending negotiation, takes the send lock, checks the state, then
		/// serializes, encodes and writes the packet. A high-level packet found during a
		/// negotiation releases the lock and retries after that negotiation's vdwzf task, except
		/// window adjusts, which are queued instead. Any error ends the loop; afterSend then runs,
		/// the session stop starts in the background and a new SshException wrapping the error is
		/// thrown.
		/// </summary>
		private async Task SendPacketCoreAsync(Packet packet, Action afterSend)
		{
			PacketType type = packet.MessageType;
			// A closed session is rejected before the lock is taken; later in the loop a closed
			// state drops the packet silently instead.
			if (GetState() == miutx.xspqa)
			{
				throw new OperationCanceledException("Unable to send packed because the session has been closed.");
			}
			lifetime.ngylm(wrapSendError);
			Task negotiationTask = null;
			Rebex.Net.SshException error = null;
			while (true)
			{
				try
				{
					if (negotiationTask != null)
					{
						try
						{
							rdyte(Rebex.LogLevel.Verbose, StringUtil.Format("SendPacket waits for negotiation task. {0}", packet.MessageType));
							await TaskExtensions.ConfigureAwait(negotiationTask, false);
							negotiationTask = null;
							rdyte(Rebex.LogLevel.Verbose, StringUtil.Format("SendPacket waits for negotiation task. END {0}", packet.MessageType));
						}
						catch (OperationCanceledException)
						{
							rdyte(Rebex.LogLevel.Verbose, "SendPacket waits for negotiations task cancelled. END");
							string message = "Negotiation aborted.";
							rdyte(Rebex.LogLevel.Error, message);
							// A canceled negotiation becomes a key-exchange failure, which the
							// catch below turns into a session stop.
							throw new Rebex.Net.SshException(false, SshProblem.andnk, message).cjdgr();
						}
					}
					// Waiting for the lock observes the session token, so queued senders are
					// released when StopSessionCoreAsync cancels it.
					using (IDisposable sendLease = await TaskExtensions.ConfigureAwait<IDisposable>(sendLock.fnpoa(chsne.Token), false))
					{
						if (!lifetime.qkbue)
						{
							sglbh(Rebex.LogLevel.Debug, "Ignoring outgoing packet {0}.", PacketTypeExtensions.GetProtocolName(type));
						}
						lifetime.ngylm(wrapSendError);
						miutx state;
						qxzhu negotiation;
						lock (syncRoot)
						{
							state = sessionState;
							negotiation = activeNegotiation;
						}
						// Sending rules by state: lxpzk sends anything, but high-level packets
						// wait while a negotiation runs; qpeaa allows only packets below 50; gfuqe
						// allows only Disconnect; xspqa drops everything; hhrix and nmmto refuse
						// to send.
						switch (state)
						{
						case miutx.lxpzk:
							if (negotiation != null && (int)type >= FirstHighLevelPacket)
							{
								negotiationTask = negotiation.vdwzf;
							}
							break;
						case miutx.qpeaa:
							if ((int)type >= FirstHighLevelPacket)
							{
								throw new Rebex.Net.SshException(false, SshProblem.bfkcq, "Cannot send high-level protocol packet over unsecure channel.");
							}
							break;
						case miutx.gfuqe:
							if (type != PacketType.Disconnect)
							{
								sglbh(Rebex.LogLevel.Debug, "Ignoring outgoing packet {0}.", PacketTypeExtensions.GetProtocolName(type));
								return;
							}
							break;
						case miutx.xspqa:
							sglbh(Rebex.LogLevel.Debug, "Ignoring outgoing packet {0}.", PacketTypeExtensions.GetProtocolName(type));
							return;
						default:
							throw new Rebex.Net.SshException(false, SshProblem.bfkcq, "Cannot send packet over channel in invalid state.");
						}
						if (negotiationTask != null)
						{
							// Continue leaves the using block, which frees the lock, and the next
							// pass awaits the negotiation before taking it again.
							if (packet.MessageType != PacketType.ChannelWindowAdjust)
							{
								continue;
							}
							// A clone is queued so later changes to the caller's packet object do
							// not change what is sent; this call returns without waiting for the
							// negotiation.
							rdyte(Rebex.LogLevel.Debug, StringUtil.Format("Delaying SSH_MSG_CHANNEL_WINDOW_ADJUST packet due to the ongoing negotiation.", new object[0]));
							Packet delayed = packet.GetClone();
							await TaskExtensions.ConfigureAwait(delayedPackets.dhrzc(new DelayedPacket(delayed, negotiation)), false);
							return;
						}
						sendBuffer.hyptn();
						((IPacket)packet).Serialize(sendBuffer);
						int length = sendBuffer.kmzrg;
						// Limit on the serialized plain length, checked before encoding.
						if (length >= 35000)
						{
							throw new Rebex.Net.SshException(false, SshProblem.bfkcq, "Outgoing packet is too long.");
						}
						// Example: a 1000-byte packet needs a 9192-byte buffer, and a shorter one
						// is replaced by a buffer of exactly that size.
						if (sendData.Length < length + ReserveSize)
						{
							sendData = new byte[length + ReserveSize];
						}
						// For kind skjwq the payload is copied below Verbose and logged after the
						// write. Kind 0 logs before the write, hiding authentication payloads
						// unless sensitive logging is allowed, then clears log so nothing is
						// logged after the write.
						byte[] logData = null;
						Rebex.ILogWriter log = logWriter;
						if (log != null)
						{
							if (kind == piwub.skjwq)
							{
								if (log.Level < Rebex.LogLevel.Verbose)
								{
									logData = sendBuffer.dexif();
								}
							}
							else if ((int)kind == 0 && log.Level <= Rebex.LogLevel.Verbose)
							{
								if ((type == PacketType.UserAuthRequest || type == PacketType.UserAuthInfoResponse) && !IsSensitiveLoggingAllowed(log))
								{
									string hiddenMessage = StringUtil.Format("Sending packet {0} ({1} hidden bytes).", PacketTypeExtensions.GetProtocolName(type), length);
									log.Write(Rebex.LogLevel.Verbose, sourceType, sourceId, "SSH", hiddenMessage);
								}
								else
								{
									logData = sendBuffer.dexif();
									string dataMessage = StringUtil.Format("Sending packet {0} ({1} bytes).", PacketTypeExtensions.GetProtocolName(type), length);
									log.Write(Rebex.LogLevel.Verbose, sourceType, sourceId, "SSH", dataMessage, logData, 0, logData.Length);
								}
								log = null;
							}
						}
						// Encode writes the encoded packet into sendData and returns its length,
						// which is what goes on the wire.
						int sendLength = sendCipher.Encode(sendBuffer.xswxd(), length, sendData);
						await TaskExtensions.ConfigureAwait(fleuv.xqkbr(transport, (ArraySlice<byte>)new ArraySegment<byte>(sendData, 0, sendLength)), false);
						lock (syncRoot)
						{
							// The plain length counts toward the renegotiation byte limit, and the
							// write counts as activity for keep-alive and inactivity checks.
							transferredBytes += length;
							lastActivityTick = Environment.TickCount;
						}
						if (log != null && (int)log.Level <= (int)packetLogLevel)
						{
							fuxnm(packetLogLevel, "Sent packet {0} ({1} bytes).", PacketTypeExtensions.GetProtocolName(type), length);
							if (logData != null)
							{
								log.Write((Rebex.LogLevel)0, sourceType, sourceId, "SSH", "Sent packet data:", logData, 0, logData.Length);
							}
						}
						// After a Disconnect, the lifetime is completed with no error and the
						// transport is shut down; failures here are only logged.
						if (type == PacketType.Disconnect)
						{
							try
							{
								lifetime.wishc(null);
								await TaskExtensions.ConfigureAwait(transport.ShutdownAsync(), false);
							}
							catch (Exception ex)
							{
								sglbh(Rebex.LogLevel.Error, "Error while stopping Send after SSH_MSG_DISCONNECT: {0}", ex);
								if (error != null)
								{
									error = new Rebex.Net.SshException(false, SshProblem.bfkcq, "Error while stopping Send after SSH_MSG_DISCONNECT: {0}", ex);
								}
							}
						}
					}
					break;
				}
				catch (Rebex.Net.SshException ex)
				{
					if (!ex.xrixz)
					{
						sglbh(Rebex.LogLevel.Error, "Error while sending packet: {0}", ex);
					}
					error = ex;
				}
				catch (SocketException ex)
				{
					string message;
					int code = arexg.ioueq(ex);
					if (code == 10053)
					{
						message = "Connection was aborted.";
						error = qabkm(SshProblem.mdzcw, message, true);
					}
					else if (code == 10054)
					{
						message = "Connection was forcibly closed by the " + peerName + ".";
						error = qabkm(SshProblem.mdzcw, message, true);
					}
					else
					{
						message = arexg.emrva(ex);
						sglbh(Rebex.LogLevel.Error, "Error while sending packet data: {0}", message);
						error = new Rebex.Net.SshException(false, SshProblem.mdzcw, message, ex);
					}
				}
				catch (Exception ex)
				{
					sglbh(Rebex.LogLevel.Error, "Error while sending packet: {0}", ex);
					error = new Rebex.Net.SshException(false, SshProblem.bfkcq, "Error while sending packet.", ex);
				}
				// Sends are not retried: any error calls imzew and leaves the loop.
				if (error != null)
				{
					lifetime.imzew();
					break;
				}
			}
			// afterSend runs whether or not the write succeeded; its own failure becomes the error
			// only if there was none before.
			if (afterSend != null)
			{
				try
				{
					afterSend();
				}
				catch (Exception ex)
				{
					sglbh(Rebex.LogLevel.Error, "Error while calling action delegate in Send method: {0}", ex);
					if (error == null)
					{
						error = new Rebex.Net.SshException(false, SshProblem.bfkcq, "Error while calling action delegate in Send method: {0}", ex);
					}
				}
			}
			if (error != null)
			{
				TaskExtensions.Forget(StopSessionCoreAsync(error, StopReason.Send));
				throw new Rebex.Net.SshException(error);
			}
		}

		/// <summary>
		/// The identification goes out with a CR LF line ending, but localIdentification keeps the
		/// bytes without it, because that form is handed to the negotiation.
		/// </summary>
		private async Task SendIdentificationAsync()
		{
			string version = localVersion;
			sglbh(Rebex.LogLevel.Debug, "Local SSH version: {0}", version);
			localIdentification = Rebex.EncodingTools.UTF8.GetBytes(version);
			byte[] data = Rebex.EncodingTools.UTF8.GetBytes(version + "\r\n");
			await TaskExtensions.ConfigureAwait(fleuv.xqkbr(transport, (ArraySlice<byte>)new ArraySegment<byte>(data)), false);
		}

		/// <summary>
		/// Keeps the receive buffer filled to the length the last processing step asked for.
		/// Example: during identification with 20 bytes buffered and no line feed, the step returns
		/// 21, so the next round reads one byte at offset 20. Processing returning zero or less
		/// stops the session, and the loop also ends when lifetime.vavxr turns false.
		/// </summary>
		private async Task ReceiveLoopAsync(int initialLength)
		{
			Exception failure = null;
			try
			{
				int required = initialLength;
				ReceiveResult result = new ReceiveResult();
				do
				{
					ArraySlice<byte> all = receiveBuffer.dxzmm();
					ArraySlice<byte> pending = all.Slice(receiveBuffer.nkkoq, receiveBuffer.kmzrg - receiveBuffer.nkkoq);
					// Enough unprocessed bytes are already buffered, so processing runs without
					// another read.
					if (pending.Count >= required)
					{
						required = await TaskExtensions.ConfigureAwait<int>(ProcessSafeAsync(), false);
						if (required <= 0)
						{
							sglbh(Rebex.LogLevel.Debug, "ProcessSafeAsync returned '{0}' bytes. StartReceiveAsync loop now exits.", required);
							await TaskExtensions.ConfigureAwait(StopSessionCoreAsync(null, StopReason.Receive), false);
							return;
						}
					}
					else
					{
						// When every received byte has been consumed, the buffer is reset so the
						// next read starts at the front.
						if (receiveBuffer.nkkoq > 0 && receiveBuffer.kmzrg == receiveBuffer.nkkoq)
						{
							receiveBuffer.hyptn();
						}
						if (receiveBuffer.nkkoq > 36000)
						{
							receiveBuffer.itzzo(receiveBuffer.nkkoq);
						}
						// Capacity is ensured before reading; the span to fill starts at the
						// current end of data and holds required minus that end.
						receiveBuffer.efdvl(receiveBuffer.kmzrg + required);
						byte[] data = receiveBuffer.xswxd();
						ISocketChannel channel = transport;
						Exception error = null;
						int received = 0;
						ArraySlice<byte> remaining = ArrayUtil.AsMemory<byte>(data, receiveBuffer.kmzrg, required - receiveBuffer.kmzrg);
						ArraySlice<byte> start = remaining;
						bool aborted = false;
						do
						{
							try
							{
								// Checked before every read; once the lifetime stops receiving,
								// the round ends with whatever was read so far.
								if (!lifetime.vavxr)
								{
									fuxnm(Rebex.LogLevel.Verbose, "StartReceiveAsync detected closed receive channel. Last required receive length: '{0}' bytes. Received '{1}' bytes.", required, received);
									break;
								}
								// The read races receiveCancellation, so a stop ends a read that
								// is still waiting for data.
								int count = await TaskExtensions.ConfigureAwait<int>(TaskTimeout.WithCancellation<int>(channel.ReceiveAsync((ArraySegment<byte>)remaining), receiveCancellation.Token), false);
								// A zero-byte read means the peer closed the stream. The round
								// ends, and if nothing at all was read, ProcessReceivedAsync
								// treats it as a closed connection.
								if (count == 0)
								{
									rdyte(Rebex.LogLevel.Verbose, "StartReceiveAsync received end of data.");
									break;
								}
								remaining = remaining.Skip(count);
								received += count;
							}
							catch (Exception ex)
							{
								error = ex;
							}
							// Abort, cancel and dispose errors are only flagged for the log line
							// below; the error still goes into the result and stops the session
							// through OnReceiveFailedAsync.
							SocketException socketError = error as SocketException;
							if (socketError != null)
							{
								if (socketError.ErrorCode == 995 || socketError.ErrorCode == 10053)
								{
									aborted = true;
									rdyte(Rebex.LogLevel.Debug, "StartReceiveAsync receive channel aborted.");
								}
							}
							else if (error is OperationCanceledException)
							{
								aborted = true;
								rdyte(Rebex.LogLevel.Debug, "StartReceiveAsync receive channel canceled.");
							}
							else if (error is ObjectDisposedException)
							{
								aborted = true;
								rdyte(Rebex.LogLevel.Debug, "StartReceiveAsync receive channel disposed.");
							}
						}
						while (!remaining.IsEmpty && error == null && lifetime.vavxr);
						if (aborted)
						{
							fuxnm(Rebex.LogLevel.Verbose, "Last required receive length: '{0}' bytes. Received '{1}' bytes.", required, received);
						}
						// receivedData is only this round's bytes, while whole spans from offset 0
						// to the new end, which ProcessReceivedAsync commits as the buffer end.
						ArraySlice<byte> receivedData = start.Slice(0, received);
						ArraySlice<byte> whole = ArrayUtil.AsMemory<byte>(data, 0, receiveBuffer.kmzrg + receivedData.Count);
						result.Set(receivedData, whole, required, error);
						required = await TaskExtensions.ConfigureAwait<int>(ProcessReceivedAsync(result), false);
					}
				}
				while (required > 0 && lifetime.vavxr);
				rdyte(Rebex.LogLevel.Verbose, "StartReceiveAsync loop is about to exit.");
			}
			catch (Exception ex)
			{
				failure = ex;
				sglbh(Rebex.LogLevel.Error, "An error occurred in StartReceiveAsync: {0}", ex);
			}
			// Only exceptions that escape the loop stop the session here; the other exit paths
			// have already stopped it or were ended by the lifetime.
			if (failure != null)
			{
				await TaskExtensions.ConfigureAwait(StopSessionCoreAsync(failure, StopReason.Receive), false);
			}
		}

		/// <summary>
		/// Returns the next required length. A read error or a round with zero bytes ends the
		/// session and returns 0; otherwise the new end of data is committed and the buffer is
		/// processed.
		/// </summary>
		private Task<int> ProcessReceivedAsync(ReceiveResult result)
		{
			try
			{
				if (result.HasError())
				{
					return OnReceiveFailedAsync(result.Error);
				}
				if (result.Received.Count == 0)
				{
					return OnConnectionClosedAsync(null);
				}
				lock (syncRoot)
				{
					if (sessionState == miutx.lxpzk)
					{
						transferredBytes += result.Received.Count;
					}
				}
				receiveBuffer.kmzrg = result.Buffer.Count;
			}
			catch (Exception ex)
			{
				sglbh(Rebex.LogLevel.Error, "Error while receiving packet: {0}", ex);
				return OnConnectionClosedAsync(ex);
			}
			return ProcessSafeAsync();
		}

		private async Task<int> OnConnectionClosedAsync(Exception error)
		{
			if (error == null)
			{
				sglbh(Rebex.LogLevel.Info, "Connection closed by the {0}.", peerName);
			}
			else
			{
				SocketException socketError = error as SocketException;
				if (socketError != null)
				{
					rdyte(Rebex.LogLevel.Info, arexg.emrva(socketError));
				}
				else
				{
					sglbh(Rebex.LogLevel.Error, "Connection failed due to error: {0}", error);
				}
			}
			await TaskExtensions.ConfigureAwait(StopSessionCoreAsync(error, StopReason.Receive), false);
			return 0;
		}

		private async Task<int> OnReceiveFailedAsync(Exception error)
		{
			// Cancellation is not recorded as a failure; any other error is reduced to its base
			// exception.
			Exception reason = (error is OperationCanceledException) ? null : error.GetBaseException();
			await TaskExtensions.ConfigureAwait(StopSessionCoreAsync(reason, StopReason.Receive), false);
			return 0;
		}

		/// <summary>
		/// Returns how many bytes the receive loop must have buffered next, or 0 to stop. Before
		/// identification it parses the identification line; after that it decodes the length of
		/// the packet at the read position, waits until the whole packet is buffered, decrypts and
		/// dispatches it. On failure it sends a disconnect when that makes sense and stops the
		/// session.
		/// </summary>
		private async Task<int> ProcessSafeAsync()
		{
			PacketType type = default(PacketType);
			Exception error = null;
			Rebex.Net.SshException sshError = null;
			try
			{
				switch (GetState())
				{
				case miutx.xspqa:
					rdyte(Rebex.LogLevel.Info, "Session closed.");
					return 0;
				case miutx.nmmto:
					return await TaskExtensions.ConfigureAwait<int>(ProcessIdentificationAsync(), false);
				}
				byte[] data = receiveBuffer.xswxd();
				int offset = receiveBuffer.nkkoq;
				// The header is decoded only once per packet, so calls that return early for more
				// data keep the decoded length.
				if (packetLength == 0)
				{
					int headerLength = receiveCipher.GetHeadSize(data, offset, receiveCipher.PaddingBlockSize);
					packetLength = receiveCipher.DecodeLength(data, offset, headerLength);
					if (packetLength > xzmpn)
					{
						throw new Rebex.Net.SshException(false, SshProblem.PacketParseError, StringUtil.Format("Received packet is too long ({0} bytes).", packetLength)).xywza();
					}
					// A packet shorter than one padding block is rejected. Example: with 8-byte
					// blocks, a decoded length of 64 passes, provided xzmpn is at least 64.
					if (packetLength < receiveCipher.PaddingBlockSize)
					{
						throw new Rebex.Net.SshException(false, SshProblem.PacketParseError, StringUtil.Format("Received packet is too short ({0} bytes).", packetLength)).xywza();
					}
				}
				// Not all of the packet is buffered yet; its full length is returned as the next
				// requirement.
				if (packetLength > receiveBuffer.kmzrg - receiveBuffer.nkkoq)
				{
					return packetLength;
				}
				byte[] decrypted;
				int length = receiveCipher.DecodePayload(new ArraySegment<byte>(data, offset, packetLength), out decrypted);
				diwko result;
				using (epidi scope = packetReader.eygby(ArrayUtil.AsMemory<byte>(decrypted, 0, length)))
				{
					int sequence = receiveCipher.SequenceNumber;
					// The read position moves past the packet before dispatch, so the buffer is
					// already consistent while handlers run and await.
					receiveBuffer.sklwb(packetLength);
					epidi reader = packetReader;
					type = (PacketType)reader.chgzi();
					result = await TaskExtensions.ConfigureAwait<diwko>(DispatchPacketAsync(reader, type, sequence), false);
					// Reset after dispatch so the catch below names a packet type only for
					// failures raised inside dispatch.
					type = default(PacketType);
				}
				switch (result)
				{
				case diwko.hlzhr:
					sglbh(Rebex.LogLevel.Info, "Stopping session. Disconnect requested by the {0}.", peerName);
					break;
				case diwko.hnbos:
					rdyte(Rebex.LogLevel.Info, "Stopping session. Unexpected SSH packet received.");
					break;
				case diwko.myrps:
					// Ready for the next packet: its header is decoded on the next call, once one
					// padding block is buffered.
					packetLength = 0;
					return receiveCipher.PaddingBlockSize;
				default:
					sglbh(Rebex.LogLevel.Error, "Stopping session. Unexpected result {0}.", result);
					break;
				}
				await TaskExtensions.ConfigureAwait(StopSessionCoreAsync(null, StopReason.Receive), false);
				return 0;
			}
			catch (Rebex.Net.SshException ex)
			{
				sshError = ex;
				error = ex;
				// Exceptions flagged xrixz are not logged again; vubmj ones are logged by message
				// only.
				if (!sshError.xrixz)
				{
					if (sshError.vubmj)
					{
						rdyte(Rebex.LogLevel.Error, error.Message);
					}
					else
					{
						fuxnm(Rebex.LogLevel.Error, "{0} Error: {1}", error.Message, error);
					}
				}
			}
			catch (Exception ex)
			{
				error = ex;
				sshError = null;
				if (type == default(PacketType))
				{
					sglbh(Rebex.LogLevel.Error, "Error while processing packet: {0}", error);
				}
				else
				{
					fuxnm(Rebex.LogLevel.Error, "Error while processing packet {0}: {1}", PacketTypeExtensions.GetProtocolName(type), error);
				}
			}
			try
			{
				// An SshException with nstkt is reported to the peer with its own message and
				// code; any other non-socket failure sends a generic disconnect; socket failures
				// send nothing.
				if (sshError != null && sshError.nstkt)
				{
					await TaskExtensions.ConfigureAwait(SendDisconnectAsync(sshError.Message, sshError.rxnfv), false);
				}
				else if (!(error is SocketException))
				{
					await TaskExtensions.ConfigureAwait(SendDisconnectAsync("Internal server error.", SshProblem.bfkcq), false);
				}
			}
			catch (Rebex.Net.SshException ex)
			{
				if (!ex.xrixz)
				{
					sglbh(Rebex.LogLevel.Error, "Nested error in ProcessSafeAsync exception handler: {0}", ex);
				}
			}
			catch (Exception ex)
			{
				sglbh(Rebex.LogLevel.Error, "Nested error in ProcessSafeAsync exception handler: {0}", ex);
			}
			await TaskExtensions.ConfigureAwait(StopSessionCoreAsync(error, StopReason.Receive), false);
			return 0;
		}

		private miutx GetState()
		{
			lock (syncRoot)
			{
				return sessionState;
			}
		}

		/// <summary>
		/// Looks for a line feed in the buffered bytes. With none, it rejects 8192 or more buffered
		/// bytes and otherwise asks for one more byte. A line found must start with "SSH-" and
		/// carry protocol 1.99 or 2.0; then the state becomes qpeaa, the version is parsed and the
		/// local KEXINIT is sent. The return value asks for the first packet header.
		/// </summary>
		private async Task<int> ProcessIdentificationAsync()
		{
			ArraySlice<byte> data = receiveBuffer.dxzmm();
			data = data.Slice(0, receiveBuffer.kmzrg);
			int lineEnd = data.zsskh(10);
			bool found = lineEnd >= 0;
			if (!found)
			{
				if (receiveBuffer.kmzrg >= ReserveSize)
				{
					string tooLong = "Invalid SSH identification string (too long).";
					rdyte(Rebex.LogLevel.Info, tooLong);
					Rebex.Net.SshException tooLongError = new Rebex.Net.SshException(true, SshProblem.uabbf, tooLong);
					tooLongError.cjdgr();
					throw tooLongError;
				}
				// Example: 5 bytes buffered without a line feed returns 6, so the loop reads
				// exactly one more byte.
				return receiveBuffer.kmzrg + 1;
			}
			string line = null;
			byte[] lineBytes = null;
			found = false;
			// A valid line needs "SSH-" before the line feed, so the feed must sit at index 4 or
			// later; a trailing carriage return is dropped from the line.
			if (lineEnd > 3)
			{
				int length = lineEnd;
				if (receiveBuffer[length - 1] == 13)
				{
					length--;
				}
				lineBytes = receiveBuffer.hczkv(length);
				line = Rebex.EncodingTools.fjlab(Encoding.UTF8, lineBytes, 0, length);
				if (line.StartsWith("SSH-"))
				{
					receiveBuffer.sklwb(lineEnd + 1 - length);
					found = true;
				}
			}
			if (!found)
			{
				string unknown = "Invalid SSH identification string (unknown protocol).";
				rdyte(Rebex.LogLevel.Info, unknown);
				Rebex.Net.SshException unknownError = new Rebex.Net.SshException(true, SshProblem.uabbf, unknown);
				unknownError.cjdgr();
				throw unknownError;
			}
			lock (syncRoot)
			{
				remoteIdentification = lineBytes;
			}
			string version = line;
			sglbh(Rebex.LogLevel.Debug, "Remote SSH version: {0}", version);
			// Ordinal prefixes admit only "SSH-1.99-" and "SSH-2.0-"; anything else, even when the
			// line starts with "SSH-", is rejected.
			if (!version.StartsWith("SSH-1.99-", StringComparison.Ordinal) && !version.StartsWith("SSH-2.0-", StringComparison.Ordinal))
			{
				sglbh(Rebex.LogLevel.Info, "Unsupported SSH protocol version '{0}'.", version);
				Rebex.Net.SshException unsupportedError = new Rebex.Net.SshException(true, SshProblem.uabbf, "Unsupported SSH protocol version.");
				unsupportedError.cjdgr();
				throw unsupportedError;
			}
			lock (syncRoot)
			{
				sessionState = miutx.qpeaa;
			}
			ParseRemoteVersion(version);
			await TaskExtensions.ConfigureAwait<qxzhu>(StartNegotiationAsync(), false);
			return receiveCipher.PaddingBlockSize;
		}

		/// <summary>
		/// Takes the software version after the second dash. Example: "SSH-2.0-Foo_1.0" has its
		/// dash at index 7, so num is 8 and remoteVersion is "Foo_1.0". No dash gives num 0 and a
		/// dash at the end gives num equal to the length; both are rejected.
		/// </summary>
		private void ParseRemoteVersion(string identification)
		{
			int num = identification.IndexOf('-', 4) + 1;
			if (num < 4 || num >= identification.Length)
			{
				throw new Rebex.Net.SshException(isLocal: true, SshProblem.PacketParseError, "Invalid welcome message.");
			}
			remoteVersion = identification.Substring(num);
			if (remoteVersion.Length == 0)
			{
				throw new Rebex.Net.SshException(isLocal: true, SshProblem.PacketParseError, "Invalid welcome message.");
			}
			// Periodic renegotiation is switched off for peers whose version starts with one of
			// four listed prefixes, unless it starts with the single exempt prefix checked first.
			if (!remoteVersion.StartsWith("Renci.SshNet.SshClient.0.0.1", StringComparison.Ordinal) && (remoteVersion.StartsWith("OpenSSH_4.", StringComparison.Ordinal) || remoteVersion.StartsWith("OpenSSH_5.", StringComparison.Ordinal) || remoteVersion.StartsWith("Sun_SSH_1.", StringComparison.Ordinal) || remoteVersion.StartsWith("JSCH-0.1.", StringComparison.Ordinal)))
			{
				lock (syncRoot)
				{
					renegotiationDisabled = true;
				}
			}
		}

		/// <summary>
		/// May run only once, from state hhrix. It arms the timer, sends the identification and
		/// starts both loops, then returns without waiting for key exchange. On failure it marks
		/// the session closed, disposes the transport and timer, passes socket errors to
		/// ncnof.bbxfd and wraps any other error.
		/// </summary>
		public async Task dcaap()
		{
			lock (syncRoot)
			{
				if (sessionState != miutx.hhrix)
				{
					throw new InvalidOperationException("Session has already been started.");
				}
				sessionState = miutx.nmmto;
			}
			lifetime.jbiny();
			Exception error = null;
			try
			{
				timer.Change(TimerPeriod, TimerPeriod);
				await TaskExtensions.ConfigureAwait(SendIdentificationAsync(), false);
				delayedSendTask = DelayedSendLoopAsync(chsne.Token);
				// The first requirement is a single byte, because the identification line is read
				// one byte at a time.
				receiveTask = ReceiveLoopAsync(1);
				return;
			}
			catch (Exception ex)
			{
				error = ex;
			}
			lock (syncRoot)
			{
				sessionStatus = etdgt.rwscu;
				sessionState = miutx.xspqa;
			}
			await TaskExtensions.ConfigureAwait(transport.DisposeAsync(), false);
			timerCancellation.Cancel();
			timer.Dispose();
			if (error is SocketException)
			{
				ncnof.bbxfd(error);
			}
			else
			{
				throw new Rebex.Net.SshException(false, SshProblem.bfkcq, "Session initialization failure.", error);
			}
		}

		/// <summary>
		/// Updates activity stamps (channel data also moves lastDataTick), moves to gfuqe on
		/// Disconnect and logs the packet, then routes it by category: 0 to 2 to transport
		/// handling, 3 and 4 to the active negotiation, 5 to 7 to the active authentication, and
		/// the rest to the connection layer. A handler result other than myrps comes only from
		/// transport handling.
		/// </summary>
		private async Task<diwko> DispatchPacketAsync(PacketStream reader, PacketType type, int sequence)
		{
			int now = Environment.TickCount;
			lock (syncRoot)
			{
				lastActivityTick = now;
			}
			if (type == PacketType.Disconnect)
			{
				lock (syncRoot)
				{
					sessionStatus = etdgt.ypuvx;
					sessionState = miutx.gfuqe;
				}
			}
			else
			{
				int number = (int)type;
				if (number == (int)PacketType.ChannelData || number == (int)PacketType.ChannelExtendedData)
				{
					lock (syncRoot)
					{
						lastDataTick = now;
					}
				}
			}
			Rebex.ILogWriter log = logWriter;
			if (log != null)
			{
				if ((int)kind == 0 && log.Level <= Rebex.LogLevel.Verbose)
				{
					string message = StringUtil.Format("Received packet {0} ({1} bytes).", PacketTypeExtensions.GetProtocolName(type), reader.kmzrg);
					log.Write(Rebex.LogLevel.Verbose, sourceType, sourceId, "SSH", message, reader.xswxd(), 0, reader.kmzrg);
				}
				else if ((int)log.Level <= (int)packetLogLevel)
				{
					fuxnm(packetLogLevel, "Received packet {0} ({1} bytes).", PacketTypeExtensions.GetProtocolName(type), reader.kmzrg);
					if ((int)log.Level < (int)packetLogLevel && ((type != PacketType.UserAuthRequest && type != PacketType.UserAuthInfoResponse) || IsSensitiveLoggingAllowed(log)))
					{
						log.Write((Rebex.LogLevel)0, sourceType, sourceId, "SSH", "Received packet data:", reader.xswxd(), 0, reader.kmzrg);
					}
				}
			}
			// Remembers that some other packet came before the first KEXINIT, which strict mode
			// forbids.
			if (type != PacketType.KexInit && !kexInitReceived)
			{
				nonKexPacketReceived = true;
			}
			switch (PacketTypeExtensions.GetCategory(type))
			{
			case 0:
			case 1:
			case 2:
				return await TaskExtensions.ConfigureAwait<diwko>(ProcessTransportPacketAsync(type, reader, sequence), false);
			case 3:
			case 4:
			{
				qxzhu negotiation;
				lock (syncRoot)
				{
					negotiation = activeNegotiation;
				}
				if (negotiation == null)
				{
					throw qabkm(SshProblem.PacketParseError, "Negotiation packet received while negotiation was not in progress.", true);
				}
				await TaskExtensions.ConfigureAwait(negotiation.hqepv(type, reader), false);
				return diwko.myrps;
			}
			case 5:
			case 6:
			case 7:
			{
				hpphe authentication;
				qxzhu negotiation;
				lock (syncRoot)
				{
					authentication = activeAuthentication;
					negotiation = activeNegotiation;
				}
				if (authentication == null)
				{
					throw qabkm(SshProblem.PacketParseError, "Authentication packet received while authentication was not in progress.", true);
				}
				// Authentication packets are refused while a key exchange runs. When dvqhw returns
				// false, the authentication has finished and the connection layer takes over.
				if (negotiation != null)
				{
					throw qabkm(SshProblem.PacketParseError, "Authentication packet received while negotiation was in progress.", true);
				}
				if (!await TaskExtensions.ConfigureAwait<bool>(authentication.dvqhw(type, reader), false))
				{
					await TaskExtensions.ConfigureAwait(CompleteAuthenticationAsync(), false);
				}
				return diwko.myrps;
			}
			default:
			{
				bool strict;
				lock (syncRoot)
				{
					strict = strictKeyExchangeActive;
				}
				// Before the first key exchange completes in strict mode, any packet outside the
				// known categories ends the session.
				if (strict)
				{
					throw qabkm(SshProblem.PacketParseError, "Unexpected packet " + ((int)type).ToString() + ".", true);
				}
				PooledService connection;
				lock (syncRoot)
				{
					connection = connectionLayer;
				}
				// Before authentication, known high-level packets are errors, and unknown ones get
				// an unimplemented reply quoting the packet's sequence number.
				if (connection == null)
				{
					if (PacketTypeExtensions.IsKnown(type))
					{
						throw qabkm(SshProblem.PacketParseError, "Received packet " + PacketTypeExtensions.GetProtocolName(type) + " before authentication.", true);
					}
					await TaskExtensions.ConfigureAwait(fcsrj(new MSG_UNIMPLEMENTED(sequence)), false);
					return diwko.myrps;
				}
				await TaskExtensions.ConfigureAwait(connection.HandleAsync(type, reader, sequence), false);
				return diwko.myrps;
			}
			}
		}

		/// <summary>
		/// Handles transport messages. unexpected ends the session with a PacketParseError
		/// disconnect and returns hnbos; unsupported replies with an unimplemented message, but
		/// under strict mode it counts as unexpected. Ignore, debug and service messages are
		/// allowed only outside strict mode.
		/// </summary>
		private async Task<diwko> ProcessTransportPacketAsync(PacketType type, PacketStream reader, int sequence)
		{
			bool strict;
			lock (syncRoot)
			{
				strict = strictKeyExchangeActive;
			}
			bool unexpected = false;
			bool unsupported = false;
			switch (type)
			{
			case default(PacketType):
				unexpected = true;
				break;
			case PacketType.Ignore:
				unexpected = strict;
				break;
			// A peer's unimplemented message is fatal: a disconnect is sent, then an exception
			// stops the session.
			case PacketType.Unimplemented:
				if (strict)
				{
					unexpected = true;
					break;
				}
				new MSG_UNIMPLEMENTED((PacketBuffer)reader);
				sglbh(Rebex.LogLevel.Info, "Received SSH_MSG_UNIMPLEMENTED packet.", peerName);
				await TaskExtensions.ConfigureAwait(SendDisconnectAsync("Closing connection.", SshProblem.bfkcq), false);
				throw new Rebex.Net.SshException(false, SshProblem.bfkcq, "Not implemented by the " + peerName + ".").cjdgr();
			case PacketType.Debug:
				if (strict)
				{
					unexpected = true;
					break;
				}
				new MSG_DEBUG((PacketBuffer)reader);
				break;
			// Only kind skjwq accepts a service request, and only with keys in effect, no
			// authentication running and the service "ssh-userauth". The authentication is stored
			// before the accept is sent, so authentication packets that follow the accept find it.
			case PacketType.ServiceRequest:
			{
				if (strict)
				{
					unexpected = true;
					break;
				}
				if (kind != piwub.skjwq)
				{
					throw qabkm(SshProblem.PacketParseError, "Only the client can initiate an authentication.", true);
				}
				miutx state;
				hpphe authentication;
				lock (syncRoot)
				{
					state = sessionState;
					authentication = activeAuthentication;
				}
				if (state != miutx.lxpzk)
				{
					throw qabkm(SshProblem.bfkcq, "Authentication is only allowed over a secure channel.", true);
				}
				if (authentication != null)
				{
					throw qabkm(SshProblem.PacketParseError, "Authentication is already in progress.", true);
				}
				MSG_SERVICE_REQUEST request = new MSG_SERVICE_REQUEST((PacketBuffer)reader);
				if (request.ServiceName != "ssh-userauth")
				{
					throw qabkm(SshProblem.wopwx, "Requested service not supported.", true);
				}
				rdyte(Rebex.LogLevel.Debug, "Performing authentication.");
				authentication = lshct();
				await TaskExtensions.ConfigureAwait(authentication.xgnbe(), false);
				lock (syncRoot)
				{
					activeAuthentication = authentication;
				}
				MSG_SERVICE_ACCEPT accept = new MSG_SERVICE_ACCEPT(request.ServiceName);
				await TaskExtensions.ConfigureAwait(fcsrj(accept), false);
				break;
			}
			case PacketType.ServiceAccept:
			{
				if (strict)
				{
					unexpected = true;
					break;
				}
				// Only kind 0 expects a service accept; it is forwarded to the authentication that
				// sent the request.
				if ((int)kind != 0)
				{
					unsupported = true;
					break;
				}
				hpphe authentication;
				lock (syncRoot)
				{
					authentication = activeAuthentication;
				}
				if (authentication == null)
				{
					throw qabkm(SshProblem.PacketParseError, "No authentication in progress.", true);
				}
				await TaskExtensions.ConfigureAwait<bool>(authentication.dvqhw(type, reader), false);
				break;
			}
			case PacketType.KexInit:
			{
				MSG_KEXINIT kexInit;
				lock (syncRoot)
				{
					kexInit = remoteKexInit;
				}
				// A second KEXINIT within one negotiation is a protocol error; the stored one is
				// cleared when the negotiation completes.
				if (kexInit != null)
				{
					throw qabkm(SshProblem.PacketParseError, "Received redundant SSH_MSG_KEX_INIT packet.", true);
				}
				kexInit = new MSG_KEXINIT((PacketBuffer)reader);
				bool renegotiation;
				lock (syncRoot)
				{
					renegotiation = sessionId != null;
					remoteInfo = kexInit.ToEntityInfo();
					remoteKexInit = kexInit;
				}
				// Strict mode is decided from the first KEXINIT only, and then only if nothing
				// else came before it.
				if (!kexInitReceived)
				{
					kexInitReceived = true;
					if (kexInit.IsStrictKexClient())
					{
						if (nonKexPacketReceived)
						{
							throw qabkm(SshProblem.PacketParseError, "SSH_MSG_KEX_INIT was not the first packet.", true);
						}
						lock (syncRoot)
						{
							strictKeyExchange = ligrf;
							strictKeyExchangeActive = true;
						}
					}
				}
				ccqfx verdict = await TaskExtensions.ConfigureAwait<ccqfx>(calpe(renegotiation), false);
				// calpe may veto. A veto without code or message gets defaults: andnk and
				// "Renegotiation rejected." for a renegotiation, fuxrn and "Host not allowed to
				// connect." for the first exchange.
				if (!verdict.fovuv)
				{
					SshProblem code = (SshProblem)verdict.zyvcj;
					string message = verdict.uokjl;
					if (renegotiation)
					{
						if (code == default(SshProblem))
						{
							code = SshProblem.andnk;
						}
						if (message == null)
						{
							message = "Renegotiation rejected.";
						}
					}
					else
					{
						if (code == default(SshProblem))
						{
							code = SshProblem.fuxrn;
						}
						if (message == null)
						{
							message = "Host not allowed to connect.";
						}
					}
					throw qabkm(code, message, true);
				}
				// If this side started the negotiation, its KEXINIT has already been sent and the
				// existing negotiation is returned; otherwise a new one starts and sends it. rmcal
				// then runs with both identifications and both KEXINITs.
				qxzhu negotiation = await TaskExtensions.ConfigureAwait<qxzhu>(StartNegotiationAsync(), false);
				byte[] localId;
				byte[] remoteId;
				MSG_KEXINIT localInit;
				MSG_KEXINIT remoteInit;
				lock (syncRoot)
				{
					localId = localIdentification;
					remoteId = remoteIdentification;
					localInit = localKexInit;
					remoteInit = remoteKexInit;
				}
				Rebex.Net.SshCipher cipher = await TaskExtensions.ConfigureAwait<Rebex.Net.SshCipher>(negotiation.rmcal(localId, remoteId, localInit, remoteInit), false);
				lock (syncRoot)
				{
					negotiatedCipher = cipher;
				}
				break;
			}
			case PacketType.NewKeys:
			{
				qxzhu negotiation;
				lock (syncRoot)
				{
					negotiation = activeNegotiation;
				}
				if (negotiation == null)
				{
					throw new Rebex.Net.SshException(true, SshProblem.PacketParseError, "No negotiation in progress.");
				}
				await TaskExtensions.ConfigureAwait(negotiation.hqepv(type, reader), false);
				await TaskExtensions.ConfigureAwait(CompleteNegotiationAsync(), false);
				break;
			}
			case PacketType.ExtInfo:
			{
				// For kind skjwq, extension info is accepted only right after a key exchange
				// (status ctbps) with no authentication running; otherwise it is treated as
				// unsupported. The latest message replaces any earlier one.
				if (kind == piwub.skjwq)
				{
					etdgt status;
					hpphe authentication;
					lock (syncRoot)
					{
						status = sessionStatus;
						authentication = activeAuthentication;
					}
					if (status != etdgt.ctbps || authentication != null)
					{
						unsupported = true;
						break;
					}
				}
				MSG_EXT_INFO info = new MSG_EXT_INFO((PacketBuffer)reader);
				lock (syncRoot)
				{
					extensionInfo = info;
				}
				aoozq(Rebex.LogLevel.Debug, "Received extension info.");
				qvqya(Rebex.LogLevel.Debug, "Server supports extension negotiation.");
				break;
			}
			// The peer's disconnect is answered with one of our own, and hlzhr makes
			// ProcessSafeAsync stop the session.
			case PacketType.Disconnect:
				lock (syncRoot)
				{
					sessionStatus = etdgt.ypuvx;
					sessionState = miutx.gfuqe;
				}
				sglbh(Rebex.LogLevel.Debug, "Disconnect requested by the {0}.", peerName);
				new MSG_DISCONNECT((PacketBuffer)reader);
				await TaskExtensions.ConfigureAwait(SendDisconnectAsync("Closing connection.", SshProblem.bfkcq), false);
				return diwko.hlzhr;
			default:
				unsupported = true;
				break;
			}
			if (unsupported && strict)
			{
				unexpected = true;
			}
			if (unexpected)
			{
				sglbh(Rebex.LogLevel.Debug, "Received unexpected SSH packet {0}.", (int)type);
				await TaskExtensions.ConfigureAwait(SendDisconnectAsync("Unexpected packet " + ((int)type).ToString() + ".", SshProblem.PacketParseError), false);
				return diwko.hnbos;
			}
			if (unsupported)
			{
				await TaskExtensions.ConfigureAwait(fcsrj(new MSG_UNIMPLEMENTED(sequence)), false);
			}
			return diwko.myrps;
		}

		/// <summary>
		/// Accepts every key exchange; overrides may return a verdict with fovuv false to refuse
		/// it. p0 tells whether a session id already exists.
		/// </summary>
		protected virtual Task<ccqfx> calpe(bool p0)
		{
			return TaskHelper.FromResult(new ccqfx(isCompleted: true));
		}

		/// <summary>
		/// Starts a negotiation or joins the running one. A second caller's new negotiation is
		/// disposed and the running one returned. A new one sets status pflss, stores the local
		/// KEXINIT, resets the byte counter and sends the KEXINIT; once lifetime.cjuzj is set it
		/// only calls diqxv and sends nothing. A failed send clears the negotiation, disposes it
		/// and passes the error to ncnof.bbxfd.
		/// </summary>
		private async Task<qxzhu> StartNegotiationAsync()
		{
			string version;
			bool strict;
			lock (syncRoot)
			{
				version = remoteVersion;
				strict = strictKeyExchange;
			}
			// Creating the negotiation and its KEXINIT outside the lock keeps the lock short; the
			// result is thrown away if another negotiation won.
			qxzhu negotiation = xonbh(version, strict);
			qxzhu existing = null;
			MSG_KEXINIT kexInit = negotiation.cxhan();
			lock (syncRoot)
			{
				if (activeNegotiation == null)
				{
					sessionStatus = etdgt.pflss;
					localKexInit = kexInit;
					transferredBytes = 0L;
					activeNegotiation = negotiation;
				}
				else
				{
					existing = activeNegotiation;
				}
			}
			if (existing != null)
			{
				await TaskExtensions.ConfigureAwait(negotiation.DisposeAsync(), false);
				return existing;
			}
			if (lifetime.cjuzj)
			{
				negotiation.diqxv();
				return negotiation;
			}
			aoozq(Rebex.LogLevel.Debug, "Performing algorithm negotiation and key exchange.");
			Exception error = null;
			try
			{
				await TaskExtensions.ConfigureAwait(fcsrj(localKexInit), false);
			}
			catch (Exception ex)
			{
				error = ex;
			}
			if (error != null)
			{
				lock (syncRoot)
				{
					activeNegotiation = null;
				}
				await TaskExtensions.ConfigureAwait(negotiation.DisposeAsync(), false);
				ncnof.bbxfd(error);
			}
			return negotiation;
		}

		/// <summary>
		/// Starts or joins a key exchange and waits for the negotiation's vdwzf task.
		/// </summary>
		public async Task nydxf()
		{
			qxzhu negotiation = await TaskExtensions.ConfigureAwait<qxzhu>(StartNegotiationAsync(), false);
			await TaskExtensions.ConfigureAwait(negotiation.vdwzf, false);
		}

		/// <summary>
		/// p0 runs only after the NEWKEYS packet has been written or has failed.
		/// </summary>
		internal async Task jzbok(Action p0)
		{
			MSG_NEWKEYS packet = new MSG_NEWKEYS();
			await TaskExtensions.ConfigureAwait(SendPacketCoreAsync(packet, p0), false);
		}

		/// <summary>
		/// Ends the active negotiation. The session id is set only by the first one; negotiation
		/// fields are cleared, the state becomes lxpzk, and the key-exchange tick and byte counter
		/// restart. With a connection layer present the status returns to zlhko. Otherwise status
		/// ctbps is set and irizf is raised, and kind 0 also starts an authentication.
		/// </summary>
		private async Task CompleteNegotiationAsync()
		{
			qxzhu negotiation;
			PooledService connection;
			lock (syncRoot)
			{
				negotiation = activeNegotiation;
				if (sessionId == null)
				{
					sessionId = activeNegotiation.iaikj;
				}
				activeNegotiation = null;
				remoteKexInit = null;
				localKexInit = null;
				sessionState = miutx.lxpzk;
				lastKeyExchangeTick = Environment.TickCount;
				transferredBytes = 0L;
				// Strict checks stop once a key exchange has completed.
				strictKeyExchangeActive = false;
				connection = connectionLayer;
			}
			aoozq(Rebex.LogLevel.Debug, "Key exchange finished.");
			await TaskExtensions.ConfigureAwait(negotiation.DisposeAsync(), false);
			if (connection != null)
			{
				SetStatus(etdgt.zlhko);
				return;
			}
			SetStatus(etdgt.ctbps);
			try
			{
				EventHandler eventHandler = initializedHandler;
				if (eventHandler != null)
				{
					eventHandler(this, EventArgs.Empty);
				}
			}
			catch (Exception ex)
			{
				sglbh(Rebex.LogLevel.Error, "Error while raising 'Initialized' event: {0}", ex);
			}
			if ((int)kind != 0)
			{
				return;
			}
			hpphe authentication;
			lock (syncRoot)
			{
				authentication = activeAuthentication;
			}
			if (authentication == null)
			{
				authentication = lshct();
				lock (syncRoot)
				{
					activeAuthentication = authentication;
				}
			}
			if (authentication != null)
			{
				await TaskExtensions.ConfigureAwait(authentication.xgnbe(), false);
			}
		}

		/// <summary>
		/// Lets a caller provide the authentication. This is allowed only for kind 0, in status
		/// ctbps and with no authentication running.
		/// </summary>
		internal async Task ivbjy(hpphe authentication)
		{
			if (authentication == null)
			{
				throw new ArgumentNullException("authentication");
			}
			lock (syncRoot)
			{
				if (sessionStatus != etdgt.ctbps || (int)kind != 0 || activeAuthentication != null)
				{
					throw new InvalidOperationException("Cannot start authentication in the current state.");
				}
				activeAuthentication = authentication;
			}
			await TaskExtensions.ConfigureAwait(authentication.xgnbe(), false);
		}

		/// <summary>
		/// Takes the connection layer from the finished authentication and starts it (awaited for
		/// kind skjwq, attached to this session otherwise). Only then is it published and the
		/// authentication cleared, so later packets reach a started layer. onupt runs last, and the
		/// authentication is disposed afterwards.
		/// </summary>
		private async Task CompleteAuthenticationAsync()
		{
			hpphe authentication;
			lock (syncRoot)
			{
				authentication = activeAuthentication;
			}
			string userName = authentication.ttsyx;
			PooledService connection = authentication.gmxdl();
			blcti(Rebex.LogLevel.Debug, "Authenticated as '{0}' for '{1}'.", userName, connection.ServiceName);
			SetStatus(etdgt.zlhko);
			if (kind == piwub.skjwq)
			{
				await TaskExtensions.ConfigureAwait(connection.StartAsync(CancellationToken.None), false);
			}
			else
			{
				connection.StartWithSession(this);
			}
			lock (syncRoot)
			{
				connectionLayer = connection;
				activeAuthentication = null;
			}
			onupt();
			await TaskExtensions.ConfigureAwait(authentication.DisposeAsync(), false);
		}

		private void SetStatus(etdgt status)
		{
			lock (syncRoot)
			{
				sessionStatus = status;
			}
		}

		protected virtual void onupt()
		{
			try
			{
				EventHandler eventHandler = authenticatedHandler;
				if (eventHandler != null)
				{
					eventHandler(this, EventArgs.Empty);
				}
			}
			catch (Exception ex)
			{
				sglbh(Rebex.LogLevel.Error, "Error while raising 'Authenticated' event: {0}", ex);
			}
		}

		/// <summary>
		/// Timer callback on a pool thread. A new check starts only when the previous one has
		/// finished, and the task field is swapped only if it still holds that previous task.
		/// </summary>
		private void OnTimer(object state)
		{
			if (lifetime.cjuzj)
			{
				return;
			}
			Task previous = timeoutCheckTask;
			if (!previous.IsCompleted)
			{
				rdyte(Rebex.LogLevel.Verbose, "Previous instance of TimeoutCheckAsync method already in progress. Exiting.");
				return;
			}
			Task next = TimeoutCheckAsync(timerCancellation.Token);
			Interlocked.CompareExchange(ref timeoutCheckTask, next, previous);
		}

		/// <summary>
		/// Runs the checks in order and stops at the first that applies: initialization timeout,
		/// key-exchange timeout, authentication timeout, inactivity, renegotiation, keep-alive.
		/// Idle time uses lastActivityTick, which sends and receives both update, so each
		/// keep-alive also resets it.
		/// </summary>
		private async Task TimeoutCheckAsync(CancellationToken cancellationToken)
		{
			if (cancellationToken.IsCancellationRequested || lifetime.cjuzj)
			{
				rdyte(Rebex.LogLevel.Verbose, "TimeoutCheckAsync method canceled.");
				return;
			}
			rdyte(Rebex.LogLevel.Verbose, "Running TimeoutCheckAsync method.");
			try
			{
				try
				{
					if (!timeoutCheckGate.TrySet())
					{
						rdyte(Rebex.LogLevel.Verbose, "Previous instance of TimeoutCheckAsync method already in progress. Exiting.");
						return;
					}
					int now = Environment.TickCount;
					int lastActivity;
					miutx state;
					lock (syncRoot)
					{
						lastActivity = lastActivityTick;
						state = sessionState;
					}
					int idleSeconds = (now - lastActivity) / 1000;
					// Waiting for the remote identification: only the 30-second rule applies.
					if (state == miutx.nmmto)
					{
						if (idleSeconds >= InitializationTimeout)
						{
							sglbh(Rebex.LogLevel.Info, "Session initialization timed out after {0} seconds of inactivity.", idleSeconds);
							await TaskExtensions.ConfigureAwait(SendDisconnectAndStopSessionAsync("Session initialization timed out.", SshProblem.bfkcq), false);
						}
						return;
					}
					qxzhu negotiation;
					lock (syncRoot)
					{
						negotiation = activeNegotiation;
					}
					if (negotiation != null)
					{
						if (idleSeconds >= NegotiationTimeout)
						{
							sglbh(Rebex.LogLevel.Info, "Key exchange timed out after {0} seconds of inactivity.", idleSeconds);
							await TaskExtensions.ConfigureAwait(SendDisconnectAndStopSessionAsync("Key exchange timed out.", SshProblem.andnk), false);
						}
						return;
					}
					PooledService connection;
					int authTimeout;
					int lastKeyExchange;
					lock (syncRoot)
					{
						connection = connectionLayer;
						authTimeout = authenticationTimeout;
						lastKeyExchange = lastKeyExchangeTick;
					}
					// Before authentication has installed a connection layer, the limit is
					// measured from the last key exchange, not from activity.
					if (connection == null)
					{
						int sinceKeyExchange = (now - lastKeyExchange) / 1000;
						if (authTimeout >= 10 && sinceKeyExchange >= authTimeout)
						{
							sglbh(Rebex.LogLevel.Info, "Closing session because of incomplete authentication after {0} seconds.", sinceKeyExchange);
							await TaskExtensions.ConfigureAwait(SendDisconnectAndStopSessionAsync("Closing session because of incomplete authentication.", SshProblem.bfkcq), false);
						}
						return;
					}
					int timeout;
					bool dataOnly;
					int lastData;
					lock (syncRoot)
					{
						timeout = inactivityTimeout;
						dataOnly = dataOnlyInactivity;
						lastData = lastDataTick;
					}
					if (timeout >= 10)
					{
						// Example: inactivityTimeout 300 with dataOnly set, keep-alives exchanged
						// a minute ago, but channel data last seen 400 seconds ago gives 400, and
						// the session closes.
						int inactiveSeconds = dataOnly ? ((now - lastData) / 1000) : idleSeconds;
						if (inactiveSeconds >= timeout)
						{
							sglbh(Rebex.LogLevel.Info, "Closing session because of inactivity after {0} seconds.", inactiveSeconds);
							await TaskExtensions.ConfigureAwait(SendDisconnectAndStopSessionAsync("Closing session because of inactivity.", SshProblem.bfkcq), false);
							return;
						}
					}
					bool noRenegotiation;
					int period;
					long byteLimit;
					long transferred;
					lock (syncRoot)
					{
						noRenegotiation = renegotiationDisabled;
						lastKeyExchange = lastKeyExchangeTick;
						period = renegotiationPeriod;
						byteLimit = renegotiationBytes;
						transferred = transferredBytes;
					}
					if (!noRenegotiation)
					{
						int sinceKeyExchange = (now - lastKeyExchange) / 1000;
						// Either limit starts a renegotiation. Example: period 3600 and 3700
						// seconds since the last exchange; or byteLimit 1000000 with 1200000 bytes
						// counted.
						if ((period >= 10 && sinceKeyExchange >= period) || (byteLimit > 0L && transferred >= byteLimit))
						{
							rdyte(Rebex.LogLevel.Debug, "Initiating renegotiation.");
							await TaskExtensions.ConfigureAwait<qxzhu>(StartNegotiationAsync(), false);
							return;
						}
					}
					int keepAlive;
					MSG_IGNORE packet;
					lock (syncRoot)
					{
						keepAlive = keepAlivePeriod;
						packet = keepAlivePacket;
					}
					// Example: keepAlive 60 with 65 idle seconds sends one randomized ignore
					// packet; with 30 idle seconds nothing is sent.
					if (keepAlive >= 10 && idleSeconds >= keepAlive)
					{
						rdyte(Rebex.LogLevel.Debug, "Sending keep-alive packet.");
						packet.Randomize();
						await TaskExtensions.ConfigureAwait(fcsrj(packet), false);
					}
				}
				catch (Exception ex)
				{
					sglbh(Rebex.LogLevel.Error, "An error occurred while running TimeoutCheckAsync: {0}", ex);
				}
			}
			finally
			{
				rdyte(Rebex.LogLevel.Verbose, "TimeoutCheckAsync method completed.");
				timeoutCheckGate.aenzy();
			}
		}

		/// <summary>
		/// Sends a disconnect and then disposes; a failed disconnect is only logged, so disposal
		/// always happens.
		/// </summary>
		async Task ssxpg.xohyb()
		{
			try
			{
				await TaskExtensions.ConfigureAwait(SendDisconnectAsync("Session closed.", SshProblem.bfkcq), false);
			}
			catch (Exception ex)
			{
				sglbh(Rebex.LogLevel.Error, "Error while calling SendDisconnectAsync: {0}", ex);
			}
			await TaskExtensions.ConfigureAwait(DisposeAsync(), false);
		}

		public async Task DisposeAsync()
		{
			await TaskExtensions.ConfigureAwait(DisposeCoreAsync(), false);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only the first caller (tqhzd true) tears down; later callers wait for wbkho. The order
		/// matters: stop the session, dispose the timer, dispose and await the negotiation, dispose
		/// the authentication, wait for pending lifetime and timer tasks, then close encoders and
		/// buffers, cancellation sources, the send lock, the connection layer and the queue.
		/// Failures are swallowed, and lqnlb in finally releases any waiters.
		/// </summary>
		private async Task DisposeCoreAsync()
		{
			if (!lifetime.tqhzd())
			{
				await TaskExtensions.ConfigureAwait(lifetime.wbkho, false);
				return;
			}
			try
			{
				try
				{
					await TaskExtensions.ConfigureAwait(StopSessionCoreAsync(null, StopReason.Dispose), false);
					PacketEncoder sendTransform = sendCipher;
					PacketEncoder receiveTransform = receiveCipher;
					PacketStream inputBuffer = receiveBuffer;
					PacketStream outputBuffer = sendBuffer;
					PooledService connection = connectionLayer;
					List<Task> pending = null;
					timer.Dispose();
					Task timeoutTask = timeoutCheckTask;
					if (!timeoutTask.IsCompleted)
					{
						AddPendingTask(ref pending, timeoutTask);
					}
					qxzhu negotiation = activeNegotiation;
					if (negotiation != null)
					{
						await TaskExtensions.ConfigureAwait(negotiation.DisposeAsync(), false);
						// The negotiation task's outcome is ignored; the wait only makes sure it
						// has finished before its resources go.
						try
						{
							await TaskExtensions.ConfigureAwait(negotiation.vdwzf, false);
						}
						catch
						{
						}
						finally
						{
							rdyte(Rebex.LogLevel.Debug, "Waiting for Negotiation task completion. END");
						}
					}
					hpphe authentication = activeAuthentication;
					if (authentication != null)
					{
						await TaskExtensions.ConfigureAwait(authentication.DisposeAsync(), false);
					}
					if (!ciaiv.IsCompleted)
					{
						AddPendingTask(ref pending, ciaiv);
					}
					if (!lifetime.nvysw.IsCompleted)
					{
						AddPendingTask(ref pending, lifetime.nvysw);
					}
					try
					{
						if (pending != null)
						{
							await TaskExtensions.ConfigureAwait(TaskHelper.WhenAll(pending), false);
						}
					}
					catch (Exception)
					{
					}
					if (sendTransform != null)
					{
						sendTransform.Close();
					}
					if (receiveTransform != null)
					{
						receiveTransform.Close();
					}
					if (inputBuffer != null)
					{
						inputBuffer.Dispose();
					}
					if (outputBuffer != null)
					{
						outputBuffer.Dispose();
					}
					receiveCancellation.Dispose();
					chsne.Dispose();
					sendLock.Dispose();
					if (connection != null)
					{
						await TaskExtensions.ConfigureAwait(connection.DisposeAsync(), false);
					}
					delayedPackets.Dispose();
				}
				catch (Exception)
				{
				}
			}
			finally
			{
				lifetime.lqnlb();
			}
		}

		/// <summary>
		/// The list is created on first use; DisposeCoreAsync adds at most three tasks, so capacity
		/// 4 is enough.
		/// </summary>
		private static void AddPendingTask(ref List<Task> tasks, Task task)
		{
			if (tasks == null)
			{
				tasks = new List<Task>(4);
			}
			tasks.Add(task);
		}

		/// <summary>
		/// Compiled only when DEBUG is defined.
		/// </summary>
		[Conditional("DEBUG")]
		protected void igvtq()
		{
			lifetime.xfvzf<gnbbi>();
		}

		/// <summary>
		/// Sensitive payloads are logged only through a Logger whose edbtj is set; any other writer
		/// gets the hidden form.
		/// </summary>
		private static bool IsSensitiveLoggingAllowed(Rebex.ILogWriter log)
		{
			Logger writer = log as Logger;
			return writer != null && writer.edbtj;
		}

		/// <summary>
		/// Does nothing once closed or when lifetime.nwtmg is set. In state hhrix the description
		/// goes out as raw ASCII with no framing; from qpeaa through gfuqe it goes as a disconnect
		/// packet; in nmmto nothing is sent. lifetime.yrxzc must also allow the send. wishc(null)
		/// always runs in finally.
		/// </summary>
		private async Task SendDisconnectAsync(string description, SshProblem code)
		{
			miutx state = GetState();
			if (state == miutx.xspqa || lifetime.nwtmg)
			{
				return;
			}
			try
			{
				try
				{
					if (state == miutx.hhrix)
					{
						byte[] data = Encoding.ASCII.GetBytes(description);
						if (lifetime.yrxzc())
						{
							await TaskExtensions.ConfigureAwait<int>(transport.SendAsync(new ArraySegment<byte>(data, 0, data.Length)), false);
						}
					}
					else if (state >= miutx.qpeaa && state <= miutx.gfuqe)
					{
						MSG_DISCONNECT packet = new MSG_DISCONNECT(code, description);
						if (lifetime.yrxzc())
						{
							await TaskExtensions.ConfigureAwait(fcsrj(packet), false);
						}
					}
				}
				catch (ObjectDisposedException)
				{
					rdyte(Rebex.LogLevel.Debug, "Disconnect message not sent, session already closed.");
				}
				catch (SocketException ex)
				{
					// The error code mapped in the send path to "Connection was aborted" counts as
					// already closed and is swallowed; any other code is rethrown as a new
					// SocketException with that code.
					int errorCode = arexg.ioueq(ex);
					if (errorCode != 10053)
					{
						throw new SocketException(errorCode);
					}
					rdyte(Rebex.LogLevel.Debug, "Disconnect message not sent, session already closed.");
				}
				catch (Rebex.Net.SshException)
				{
					throw;
				}
				catch (Exception ex)
				{
					sglbh(Rebex.LogLevel.Error, "Unexpected exception in SendDisconnectAsync: {0}", ex);
					throw;
				}
			}
			finally
			{
				lifetime.wishc(null);
			}
		}

		/// <summary>
		/// Used by the timeout checks. Send failures are logged at Debug only, and the stop uses
		/// the Disconnect reason, so GetStopCause records no cause.
		/// </summary>
		private async Task SendDisconnectAndStopSessionAsync(string description, SshProblem code)
		{
			try
			{
				await TaskExtensions.ConfigureAwait(SendDisconnectAsync(description, code), false);
			}
			catch (Exception ex)
			{
				sglbh(Rebex.LogLevel.Debug, "Unexpected exception in SendDisconnectAndStopSessionCoreAsync-SendDisconnectAsync: {0}", ex);
			}
			await TaskExtensions.ConfigureAwait(StopSessionCoreAsync(new Rebex.Net.SshException(true, code, description).cjdgr(), StopReason.Disconnect), false);
		}

		/// <summary>
		/// Only the first caller (xzolw true) tears down. A later Receive or Send caller returns at
		/// once, because the first one may be awaiting the receive loop and waiting here would wait
		/// on itself. Later Dispose or Disconnect callers await hosob. The finally block always
		/// records the stop cause, marks the session closed and calls myaju.
		/// </summary>
		private async Task StopSessionCoreAsync(Exception reason, StopReason stopReason)
		{
			if (!lifetime.xzolw())
			{
				if (stopReason == StopReason.Receive || stopReason == StopReason.Send)
				{
					return;
				}
				await TaskExtensions.ConfigureAwait(lifetime.hosob, false);
				return;
			}
			ISocketChannel channel = null;
			Exception failure = null;
			try
			{
				try
				{
					qxzhu negotiation;
					PooledService connection;
					lock (syncRoot)
					{
						negotiation = activeNegotiation;
						connection = connectionLayer;
						channel = transport;
					}
					if (negotiation != null)
					{
						// A running negotiation is ended first, so senders waiting on its task
						// stop waiting.
						negotiation.diqxv();
					}
					lifetime.wlssa();
					receiveCancellation.Cancel();
					// Waiting for the receive loop from inside it would never finish, so the
					// Receive reason skips the wait.
					if (receiveTask != notStartedTask && stopReason != StopReason.Receive)
					{
						try
						{
							await TaskExtensions.ConfigureAwait(receiveTask, false);
						}
						catch (Exception)
						{
						}
					}
					if (connection != null)
					{
						await TaskExtensions.ConfigureAwait(connection.StopAsync(), false);
					}
					timerCancellation.Cancel();
					// Canceling the session token also ends DelayedSendLoopAsync, which is awaited
					// just below.
					chsne.Cancel();
					lifetime.wishc(reason);
					await TaskExtensions.ConfigureAwait(delayedSendTask, false);
					// Taking the send lock with cleanup ensures no write is still running when the
					// channel is disposed.
					using (await TaskExtensions.ConfigureAwait<IDisposable>(sendLock.EnterSurroundedByCleanupAsync(), false))
					{
						lifetime.dfvor();
					}
					await TaskExtensions.ConfigureAwait(channel.DisposeAsync(), false);
					channel = null;
				}
				catch (Exception ex)
				{
					sglbh(Rebex.LogLevel.Error, "Exception in StopSessionCoreAsync: {0}", ex);
					failure = ex;
				}
			}
			finally
			{
				lifetime.imzew();
				lifetime.ynirg = GetStopCause(reason, stopReason);
				lock (syncRoot)
				{
					sessionStatus = etdgt.rwscu;
					sessionState = miutx.xspqa;
				}
				lifetime.myaju();
			}
			// If teardown failed before the channel was disposed, disposal is tried once more.
			if (failure != null && channel != null)
			{
				await TaskExtensions.ConfigureAwait(channel.DisposeAsync(), false);
			}
		}

		/// <summary>
		/// Decides what mbutg reports. A Disconnect stop records no cause. For Receive stops, the
		/// listed socket codes (timeout, already closed, aborted, reset, terminated) and
		/// SshExceptions flagged xrixz are logged at Info and also record none. Example: a peer
		/// reset logs "Stopped receiving packets. Connection was forcibly closed by the server."
		/// for kind 0. Everything else keeps the given reason.
		/// </summary>
		private Optional<Exception> GetStopCause(Exception reason, StopReason stopReason)
		{
			if (stopReason == StopReason.Disconnect)
			{
				return Optional<Exception>.None;
			}
			if (stopReason == StopReason.Receive)
			{
				if (reason is SocketException socketError)
				{
					string message;
					switch (arexg.ioueq(socketError))
					{
					default:
						message = null;
						break;
					case 10060:
						message = "Connection timed out.";
						break;
					case 10058:
						message = "Connection already closed.";
						break;
					case 995:
					case 10053:
						message = "Connection aborted.";
						break;
					case 10054:
						message = "Connection was forcibly closed by the " + peerName + ".";
						break;
					case 10004:
						message = "Connection terminated.";
						break;
					}
					if (message != null)
					{
						rdyte(Rebex.LogLevel.Info, "Stopped receiving packets. " + message);
						return Optional<Exception>.None;
					}
				}
				if (reason is Rebex.Net.SshException && ((Rebex.Net.SshException)reason).xrixz)
				{
					rdyte(Rebex.LogLevel.Info, "Stopped receiving packets.");
					return Optional<Exception>.None;
				}
			}
			return (Optional<Exception>)reason;
		}

		/// <summary>
		/// Raises closedHandler with p0; a handler's exception is logged and not passed on.
		/// </summary>
		protected virtual void txhuh(Exception p0)
		{
			try
			{
				EventHandler<ncsst<Exception>> eventHandler = closedHandler;
				if (eventHandler != null)
				{
					eventHandler(this, new ncsst<Exception>(p0));
				}
			}
			catch (Exception ex)
			{
				sglbh(Rebex.LogLevel.Error, "Error while raising 'Closed' event: {0}", ex);
			}
		}

		/// <summary>
		/// Takes queued window adjusts one at a time, waits for the negotiation each was queued
		/// under (not the current one), then sends it. Cancellation or any error ends the loop and
		/// drains the queue with pootg, dropping the remaining packets and logging how many were
		/// left.
		/// </summary>
		private async Task DelayedSendLoopAsync(CancellationToken cancellationToken)
		{
			rdyte(Rebex.LogLevel.Debug, "Starting delayed send packets loop.");
			try
			{
				await TaskHelper.didvs();
				while (!cancellationToken.IsCancellationRequested)
				{
					lzqqj<DelayedPacket>.jqube entry = await delayedPackets.exxgh(cancellationToken);
					DelayedPacket delayed = entry.Item;
					rdyte(Rebex.LogLevel.Debug, "Processing delayed send packet.");
					await TaskExtensions.ConfigureAwait(delayed.Negotiation.vdwzf, false);
					await TaskExtensions.ConfigureAwait(fcsrj(delayed.Packet), false);
				}
			}
			catch (OperationCanceledException)
			{
				DelayedPacket[] abandoned = delayedPackets.pootg();
				sglbh(Rebex.LogLevel.Debug, "Delayed send packets loop canceled. Exiting. Abandoned items in queue: {0}", abandoned.Length);
			}
			catch (Exception ex)
			{
				DelayedPacket[] abandoned = delayedPackets.pootg();
				rdyte(Rebex.LogLevel.Error, StringUtil.Format("Error in delayed send packets loop: {0}. Exiting. Abandoned items in queue: {1}", ex, abandoned.Length));
			}
		}
	}
}
