namespace pririvia
{
	/// <summary>
	/// The outcome of a handshake step: the state to go to, the messages to send, each with the
	/// keys that protect it, and the keys of the records after the step, if they change.
	/// </summary>
	internal class HandshakeTransition
	{
		private readonly HandshakeState target;

		private readonly OneOrMany<mziyi> messages;

		private readonly Optional<KeyScheduleResult> keys;

		public HandshakeTransition(HandshakeState target) : this(target, medna.rrboy<mziyi>(), Optional<KeyScheduleResult>.None)
		{
		}

		public HandshakeTransition(HandshakeState target, OneOrMany<mziyi> messages, Optional<KeyScheduleResult> keys)
		{
			if (target == null)
			{
				throw new System.ArgumentNullException("target");
			}
			this.target = target;
			this.messages = messages;
			this.keys = keys;
		}

		/// <summary>
		/// The state to go to.
		/// </summary>
		public HandshakeState xnsdv
		{
			get { return this.target; }
		}

		/// <summary>
		/// The id of the state to go to.
		/// </summary>
		public HandshakeStateId iflct
		{
			get { return this.target.xpnyu; }
		}

		/// <summary>
		/// The messages to send, in order.
		/// </summary>
		public OneOrMany<mziyi> pcggc
		{
			get { return this.messages; }
		}

		/// <summary>
		/// The keys of the records after this step.
		/// </summary>
		public Optional<KeyScheduleResult> jrbre
		{
			get { return this.keys; }
		}
	}
}
