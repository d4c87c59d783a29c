using nkpvi = Rebex.Net.HandshakeType;

namespace pririvia
{
	/// <summary>
	/// An internal step that enters a state with the outcome of the step before: the messages to
	/// send and the keys that it brought, which the state passes on.
	/// </summary>
	internal class dextq : hzdzu
	{
		public const string MessageId = "EnterState";

		/// <summary>
		/// Enters a state with no outcome to pass on.
		/// </summary>
		public static readonly dextq pxsvi = new dextq();

		private readonly snefs<rmjbh> previous;

		private dextq()
		{
			this.previous = snefs<rmjbh>.mxgcc;
		}

		public dextq(rmjbh previous)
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
		public snefs<rmjbh> Previous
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

		protected override nkpvi yagfi()
		{
			return nkpvi.PseudoEmpty;
		}

		protected override flzud<rmjbh> umvri(nzyoa visitor)
		{
			return visitor.meivz(this);
		}
	}
}
