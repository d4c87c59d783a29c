using HandshakeType = Rebex.Net.HandshakeType;

namespace pririvia
{
	/// <summary>
	/// An internal step that starts the server's handshake with its settings.
	/// </summary>
	internal class kggoj : Tls13HandshakeMessage
	{
		public const string MessageId = "ServerStart";

		private readonly jlhvt settings;

		public kggoj(jlhvt settings)
		{
			if (settings == null)
			{
				throw new System.ArgumentNullException("settings");
			}
			this.settings = settings;
		}

		/// <summary>
		/// The settings of the handshake.
		/// </summary>
		public jlhvt fkcdy
		{
			get { return this.settings; }
		}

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
			return HandshakeType.PseudoServerStartHandshake;
		}

		protected override Tls13Result<HandshakeTransition> umvri(HandshakeState visitor)
		{
			return visitor.VisitServerStart(this);
		}
	}
}
