namespace pririvia
{
	/// <summary>
	/// The state after a handshake error: it refuses every message.
	/// </summary>
	internal class ErrorState : gqvsh
	{
		public ErrorState(atlwj owner, rwcgu channel, gqvsh previousState, HandshakeStateId id) : base(owner, channel, previousState, id)
		{
		}

		public override Tls13Result<HandshakeTransition> VisitEmpty(tflqt message)
		{
			return this.Unexpected(message);
		}
	}
}
