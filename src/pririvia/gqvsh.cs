using nkpvi = Rebex.Net.HandshakeType;
using System;
using Rebex.Security.Certificates;

namespace pririvia
{
	/// <summary>
	/// The base of the TLS 1.3 handshake states: a state refuses every message with
	/// unexpected_message unless it handles the message's type, and entering it passes on the
	/// messages and keys of the step that led to it.
	/// </summary>
	internal abstract class gqvsh : nzyoa
	{
		private const string UnexpectedMessageFormat = "{0} - Unexpected {1} message.";

		private readonly atlwj owner;

		private readonly rwcgu channel;

		private readonly kpxxc id;

		protected gqvsh(atlwj owner, rwcgu channel, gqvsh previousState, kpxxc id)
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

		public override kpxxc xpnyu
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
		protected snefs<bnhng> edsnv
		{
			get { return this.channel.Find<bnhng>(nkpvi.ClientHello); }
		}

		/// <summary>
		/// The transcript hash, once the cipher suite is known.
		/// </summary>
		protected snefs<retps> enxnb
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
		protected snefs<T> dcxdw<T>(nkpvi type) where T : hzdzu
		{
			return this.channel.Find<T>(type);
		}

		/// <summary>
		/// Adds the message to the transcript.
		/// </summary>
		protected flzud<hzdzu> jfnwm(hzdzu message)
		{
			this.channel.Add(message);
			return message;
		}

		/// <summary>
		/// The state with the id, made by the factory.
		/// </summary>
		protected nzyoa Next(kpxxc target)
		{
			return this.owner.iobgr(this, target, this.uqytf);
		}

		/// <summary>
		/// Goes to the state with nothing to send; the records keep the keys in effect, which the
		/// flight step installs whenever they differ from the last step's.
		/// </summary>
		protected rmjbh Go(nzyoa target)
		{
			return new rmjbh(target, medna.rrboy<mziyi>(), this.channel.Keys);
		}

		/// <summary>
		/// Refuses a message that this state does not expect.
		/// </summary>
		protected flzud<rmjbh> Unexpected(hzdzu message)
		{
			return DataflowFailure.dmlcd(StringUtil.glxin(UnexpectedMessageFormat, this.GetType().Name, message.bctmp()));
		}

		public override flzud<rmjbh> meivz(dextq message)
		{
			if (message.Previous.wihny)
			{
				return this.Go(this);
			}
			rmjbh previous = message.Previous.bxzeb();
			return new rmjbh(this, previous.pcggc, previous.jrbre.nfdht ? previous.jrbre : this.channel.Keys);
		}

		protected virtual flzud<rmjbh> bitmh(qiibd certificateVerify)
		{
			return this.Unexpected(certificateVerify);
		}

		public override flzud<rmjbh> VisitCertificateVerify(qiibd message)
		{
			return this.bitmh(message);
		}

		public override flzud<rmjbh> cfnvz(ServerNegotiatedParams message)
		{
			return this.Unexpected(message);
		}

		public override flzud<rmjbh> VisitClientHello(bnhng message)
		{
			return this.Unexpected(message);
		}

		public override flzud<rmjbh> VisitServerHello(dqnuj message)
		{
			return this.Unexpected(message);
		}

		public override flzud<rmjbh> VisitEncryptedExtensions(kybxk message)
		{
			return this.Unexpected(message);
		}

		public override flzud<rmjbh> VisitCertificateRequest(ggiib message)
		{
			return this.Unexpected(message);
		}

		public override flzud<rmjbh> VisitCertificate(hvhzr message)
		{
			return this.Unexpected(message);
		}

		public override flzud<rmjbh> VisitFinished(Tls13FinishedMessage message)
		{
			return this.Unexpected(message);
		}

		public override flzud<rmjbh> VisitEndOfEarlyData(cwezp message)
		{
			return this.Unexpected(message);
		}

		public override flzud<rmjbh> VisitNewSessionTicket(NewSessionTicketMessage message)
		{
			return this.Unexpected(message);
		}

		public override flzud<rmjbh> VisitKeyUpdate(KeyUpdateMessage message)
		{
			return this.Unexpected(message);
		}

		public override flzud<rmjbh> VisitClientStart(wvcwy message)
		{
			return this.Unexpected(message);
		}

		public override flzud<rmjbh> VisitServerStart(kggoj message)
		{
			return this.Unexpected(message);
		}

		public override flzud<rmjbh> VisitKeyUpdateRequest(dntlj message)
		{
			return this.Unexpected(message);
		}

		public override flzud<rmjbh> VisitTicketRequest(kjcgq message)
		{
			return this.Unexpected(message);
		}

		public override flzud<rmjbh> VisitEmpty(tflqt message)
		{
			return this.Go(this);
		}
	}
}
