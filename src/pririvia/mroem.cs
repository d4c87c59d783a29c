namespace pririvia
{
	/// <summary>
	/// Where the handshake processing of a connection stands: the current state, the message
	/// splitter, the flight being sent, and the response of the last step.
	/// </summary>
	internal class mroem
	{
		/// <summary>
		/// Whether the last step gave a response.
		/// </summary>
		public bool vaqlk { get; set; }

		/// <summary>
		/// The response of the last step.
		/// </summary>
		public itgee izcsc { get; set; }

		/// <summary>
		/// The handshake state (none before the first message).
		/// </summary>
		public HandshakeState rtuib { get; set; }

		/// <summary>
		/// The message splitter's state.
		/// </summary>
		public tujim<Tls13HandshakeMessage> hxigr { get; set; }

		/// <summary>
		/// The flight sender's state.
		/// </summary>
		public vuavw.gunof unuqb { get; set; }
	}
}
