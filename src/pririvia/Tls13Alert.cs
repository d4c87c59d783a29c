namespace pririvia
{
	internal sealed class Tls13Alert
	{
		private readonly Tls13AlertLevel level;

		private readonly Tls13AlertDescription description;

		private readonly wjvwa origin;

		public Tls13Alert(Tls13AlertLevel level, Tls13AlertDescription description) : this(level, description, default(wjvwa))
		{
		}

		public Tls13Alert(Tls13AlertLevel level, Tls13AlertDescription description, wjvwa origin)
		{
			this.level = level;
			this.description = description;
			this.origin = origin;
		}

		public Tls13AlertLevel aiazr
		{
			get
			{
				return this.level;
			}
		}

		public Tls13AlertDescription dmuvu
		{
			get
			{
				return this.description;
			}
		}

		/// <summary>
		/// Whether the alert came from the peer.
		/// </summary>
		public bool zpnsq()
		{
			return this.origin == wjvwa.ijvlv;
		}

		public bool lpcpu()
		{
			return this.level == Tls13AlertLevel._ipcg;
		}

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} alert {1}", this.level == Tls13AlertLevel._ipcg ? "Fatal" : "Warning", (int)this.description);
		}
	}
}
