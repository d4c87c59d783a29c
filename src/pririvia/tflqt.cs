using HandshakeType = Rebex.Net.HandshakeType;

namespace pririvia
{
	/// <summary>
	/// An internal step that stands for no message: the records read so far hold no whole message.
	/// </summary>
	internal class tflqt : Tls13HandshakeMessage
	{
		public const string MessageId = "Empty";

		/// <summary>
		/// The step.
		/// </summary>
		public static readonly tflqt gvdpj = new tflqt();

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
			return HandshakeType.PseudoEmpty;
		}

		protected override Tls13Result<HandshakeTransition> umvri(HandshakeState visitor)
		{
			return visitor.VisitEmpty(this);
		}
	}
}
