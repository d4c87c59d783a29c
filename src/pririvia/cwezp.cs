using HandshakeType = Rebex.Net.HandshakeType;

namespace pririvia
{
	/// <summary>
	/// The EndOfEarlyData message (RFC 8446, 4.5), which has no body.
	/// </summary>
	internal class cwezp : Tls13HandshakeMessage
	{
		public const string MessageId = "EndOfEarlyData";

		private static readonly xvnlh writer = new xvnlh();

		public cwezp()
		{
		}

		public cwezp(ArraySlice<byte> encoded) : base(encoded)
		{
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
			return HandshakeType.EndOfEarlyData;
		}

		protected override Tls13Result<HandshakeTransition> umvri(HandshakeState visitor)
		{
			return visitor.VisitEndOfEarlyData(this);
		}

		protected override ArraySlice<byte> Encode()
		{
			return writer.Write(this);
		}
	}
}
