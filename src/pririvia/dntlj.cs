using HandshakeType = Rebex.Net.HandshakeType;

namespace pririvia
{
	/// <summary>
	/// An internal step that asks this end to update its sending keys (RFC 8446, 4.6.3).
	/// </summary>
	internal class dntlj : Tls13HandshakeMessage
	{
		public const string MessageId = "KeyUpdateRequest";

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
			return HandshakeType.KeyUpdate;
		}

		protected override Tls13Result<HandshakeTransition> umvri(HandshakeState visitor)
		{
			return visitor.VisitKeyUpdateRequest(this);
		}
	}
}
