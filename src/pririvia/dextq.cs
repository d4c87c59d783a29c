using HandshakeType = Rebex.Net.HandshakeType;

namespace pririvia
{
	/// <summary>
	/// An internal step that enters a state with the outcome of the step before: the messages to
	/// send and the keys that it brought, which the state passes on.
	/// </summary>
	internal class dextq : Tls13HandshakeMessage
	{
		public const string MessageId = "EnterState";

		/// <summary>
		/// Enters a state with no outcome to pass on.
		/// </summary>
		public static readonly dextq pxsvi = new dextq();

		private readonly Optional<HandshakeTransition> previous;

		private dextq()
		{
			this.previous = Optional<HandshakeTransition>.None;
		}

		public dextq(HandshakeTransition previous)
		{
			if (previous == null)
			{
				throw new System.ArgumentNullException("previous");
			}
			this.previous = previous;
		}

		/// <summary>
		/// The outcome of the step before.
		/// </summary>
		public Optional<HandshakeTransition> Previous
		{
			get { return this.previous; }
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
			return HandshakeType.PseudoEmpty;
		}

		protected override Tls13Result<HandshakeTransition> umvri(HandshakeState visitor)
		{
			return visitor.meivz(this);
		}
	}
}
