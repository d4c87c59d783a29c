using HandshakeType = Rebex.Net.HandshakeType;
using System;
using Rebex.Security.Certificates;

namespace pririvia
{
	/// <summary>
	/// The base of the TLS 1.3 handshake states: a state refuses every message with
	/// unexpected_message unless it handles the message's type, and entering it passes on the
	/// messages and keys of the step that led to it.
	/// </summary>
	internal abstract class gqvsh : HandshakeState
	{
		private const string UnexpectedMessageFormat = "{0} - Unexpected {1} message.";

		private readonly atlwj owner;

		private readonly rwcgu channel;

		private readonly HandshakeStateId id;

		protected gqvsh(atlwj owner, rwcgu channel, gqvsh previousState, HandshakeStateId id)
		{
			if (owner == null)
			{
				throw new ArgumentNullException("owner");
			}
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			this.owner = owner;
			this.channel = channel;
			this.id = id;
		}

		public override HandshakeStateId xpnyu
		{
			get { return this.id; }
		}

		public override ConnectionEnd qsexj
		{
			get { return this.channel.Role; }
		}

		/// <summary>
		/// The state factory.
		/// </summary>
		protected atlwj wzqxg
		{
			get { return this.owner; }
		}

		/// <summary>
		/// The services of the connection.
		/// </summary>
		protected ijnsf uqytf
		{
			get { return this.channel.Services; }
		}

		protected Logger lfkpo
		{
			get { return this.channel.Log; }
		}

		/// <summary>
		/// What the states of the connection share.
		/// </summary>
		public rwcgu Channel
		{
			get { return this.channel; }
		}

		/// <summary>
		/// The ClientHello, once sent or received.
		/// </summary>
		protected Optional<bnhng> edsnv
		{
			get { return this.channel.Find<bnhng>(HandshakeType.ClientHello); }
		}

		/// <summary>
		/// The transcript hash, once the cipher suite is known.
		/// </summary>
		protected Optional<retps> enxnb
		{
			get { return this.channel.Transcript; }
		}

		/// <summary>
		/// The peer's certificate chain.
		/// </summary>
		protected CertificateChain kqyvz
		{
			get { return this.channel.PeerChain; }
			set { this.channel.PeerChain = value; }
		}

		/// <summary>
		/// The last message of the type sent or received.
		/// </summary>
		protected Optional<T> dcxdw<T>(HandshakeType type) where T : Tls13HandshakeMessage
		{
			return this.channel.Find<T>(type);
		}

		/// <summary>
		/// Adds the message to the transcript.
		/// </summary>
		protected Tls13Result<Tls13HandshakeMessage> jfnwm(Tls13HandshakeMessage message)
		{
			this.channel.Add(message);
			return message;
		}

		/// <summary>
		/// The state with the id, made by the factory.
		/// </summary>
		protected HandshakeState Next(HandshakeStateId target)
		{
			return this.owner.iobgr(this, target, this.uqytf);
		}

		/// <summary>
		/// Goes to the state with nothing to send; the records keep the keys in effect, which the
		/// flight step installs whenever they differ from the last step's.
		/// </summary>
		protected HandshakeTransition Go(HandshakeState target)
		{
			return new HandshakeTransition(target, medna.rrboy<mziyi>(), this.channel.Keys);
		}

		/// <summary>
		/// Refuses a message that this state does not expect.
		/// </summary>
		protected Tls13Result<HandshakeTransition> Unexpected(Tls13HandshakeMessage message)
		{
			return DataflowFailure.dmlcd(StringUtil.Format(UnexpectedMessageFormat, this.GetType().Name, message.bctmp()));
		}

		public override Tls13Result<HandshakeTransition> meivz(dextq message)
		{
			if (message.Previous.IsEmpty)
			{
				return this.Go(this);
			}
			HandshakeTransition previous = message.Previous.GetValue();
			return new HandshakeTransition(this, previous.pcggc, previous.jrbre.HasValue ? previous.jrbre : this.channel.Keys);
		}

		protected virtual Tls13Result<HandshakeTransition> bitmh(qiibd certificateVerify)
		{
			return this.Unexpected(certificateVerify);
		}

		public override Tls13Result<HandshakeTransition> VisitCertificateVerify(qiibd message)
		{
			return this.bitmh(message);
		}

		public override Tls13Result<HandshakeTransition> cfnvz(ServerNegotiatedParams message)
		{
			return this.Unexpected(message);
		}

		public override Tls13Result<HandshakeTransition> VisitClientHello(bnhng message)
		{
			return this.Unexpected(message);
		}

		public override Tls13Result<HandshakeTransition> VisitServerHello(dqnuj message)
		{
			return this.Unexpected(message);
		}

		public override Tls13Result<HandshakeTransition> VisitEncryptedExtensions(kybxk message)
		{
			return this.Unexpected(message);
		}

		public override Tls13Result<HandshakeTransition> VisitCertificateRequest(ggiib message)
		{
			return this.Unexpected(message);
		}

		public override Tls13Result<HandshakeTransition> VisitCertificate(hvhzr message)
		{
			return this.Unexpected(message);
		}

		public override Tls13Result<HandshakeTransition> VisitFinished(Tls13FinishedMessage message)
		{
			return this.Unexpected(message);
		}

		public override Tls13Result<HandshakeTransition> VisitEndOfEarlyData(cwezp message)
		{
			return this.Unexpected(message);
		}

		public override Tls13Result<HandshakeTransition> VisitNewSessionTicket(NewSessionTicketMessage message)
		{
			return this.Unexpected(message);
		}

		public override Tls13Result<HandshakeTransition> VisitKeyUpdate(KeyUpdateMessage message)
		{
			return this.Unexpected(message);
		}

		public override Tls13Result<HandshakeTransition> VisitClientStart(wvcwy message)
		{
			return this.Unexpected(message);
		}

		public override Tls13Result<HandshakeTransition> VisitServerStart(kggoj message)
		{
			return this.Unexpected(message);
		}

		public override Tls13Result<HandshakeTransition> VisitKeyUpdateRequest(dntlj message)
		{
			return this.Unexpected(message);
		}

		public override Tls13Result<HandshakeTransition> VisitTicketRequest(kjcgq message)
		{
			return this.Unexpected(message);
		}

		public override Tls13Result<HandshakeTransition> VisitEmpty(tflqt message)
		{
			return this.Go(this);
		}
	}
}
