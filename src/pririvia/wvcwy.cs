using HandshakeType = Rebex.Net.HandshakeType;

namespace pririvia
{
	/// <summary>
	/// An internal step that starts the client's handshake with its settings.
	/// </summary>
	internal class wvcwy : Tls13HandshakeMessage
	{
		public const string MessageId = "ClientStart";

		private readonly jlhvt settings;

		public wvcwy(jlhvt settings)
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

		/// <summary>
		/// Whether the server must prove itself with a certificate: the settings hold no
		/// pre-shared key that could.
		/// </summary>
		public bool vezue()
		{
			return this.settings.gnuzd.IsEmpty;
		}

		/// <summary>
		/// Whether a pre-shared key of the settings can authenticate the server.
		/// </summary>
		public bool qqtyj()
		{
			return !this.settings.gnuzd.IsEmpty;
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
			return HandshakeType.PseudoClientStartHandshake;
		}

		protected override Tls13Result<HandshakeTransition> umvri(HandshakeState visitor)
		{
			return visitor.VisitClientStart(this);
		}
	}
}
