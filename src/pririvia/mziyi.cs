namespace pririvia
{
	/// <summary>
	/// A handshake message to send and the keys that protect its record (none: plaintext).
	/// </summary>
	internal class mziyi
	{
		private readonly Tls13HandshakeMessage message;

		private readonly Optional<KeyScheduleResult> keys;

		public mziyi(Tls13HandshakeMessage message, Optional<KeyScheduleResult> keys)
		{
			if (message == null)
			{
				throw new System.ArgumentNullException("message");
			}
			this.message = message;
			this.keys = keys;
		}

		/// <summary>
		/// The message.
		/// </summary>
		public Tls13HandshakeMessage ngwki
		{
			get { return this.message; }
		}

		/// <summary>
		/// The keys that protect it.
		/// </summary>
		public Optional<KeyScheduleResult> cjtav
		{
			get { return this.keys; }
		}

		/// <summary>
		/// Prepares the message for sending: encodes it, so that its bytes are there when the
		/// record is written.
		/// </summary>
		public void ibrad()
		{
			if (!this.message.tgtud)
			{
				ArraySlice<byte> encoded = this.message.jqwbb;
			}
		}
	}
}
