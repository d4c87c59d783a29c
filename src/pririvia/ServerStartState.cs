namespace pririvia
{
	/// <summary>
	/// The server's first state: the start step brings the settings, then the server waits for
	/// the ClientHello.
	/// </summary>
	internal class ServerStartState : gqvsh
	{
		public ServerStartState(atlwj owner, rwcgu channel) : base(owner, channel, null, HandshakeStateId.ajdgb)
		{
		}

		public override Tls13Result<HandshakeTransition> VisitServerStart(kggoj message)
		{
			this.Channel.Settings = message.fkcdy;
			this.Channel.Keep(message);
			return this.Go(this.Next(HandshakeStateId.etsbo));
		}
	}
}
