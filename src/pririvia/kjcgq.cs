using HandshakeType = Rebex.Net.HandshakeType;

namespace pririvia
{
	/// <summary>
	/// An internal step that asks the server to send a NewSessionTicket (RFC 8446, 4.6.1).
	/// </summary>
	internal class kjcgq : Tls13HandshakeMessage
	{
		public const string MessageId = "TicketRequest";

		/// <summary>
		/// The request.
		/// </summary>
		public static readonly kjcgq khfnw = new kjcgq();

		public override bool tgtud
		{
			get { return true; }
		}

		public override string bctmp()
		{
			return MessageId;
		}

		protected override int wfrlc()
		{
			return 0;
		}

		protected override HandshakeType yagfi()
		{
			return HandshakeType.NewSessionTicket;
		}

		protected override Tls13Result<HandshakeTransition> umvri(HandshakeState visitor)
		{
			return visitor.VisitTicketRequest(this);
		}
	}
}
