namespace pririvia
{
	internal sealed class xxazr
	{
		private readonly siagx level;

		private readonly lavsw description;

		private readonly wjvwa origin;

		public xxazr(siagx level, lavsw description) : this(level, description, default(wjvwa))
		{
		}

		public xxazr(siagx level, lavsw description, wjvwa origin)
		{
			this.level = level;
			this.description = description;
			this.origin = origin;
		}

		public siagx aiazr
		{
			get
			{
				return this.level;
			}
		}

		public lavsw dmuvu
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
			return this.level == siagx._ipcg;
		}

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} alert {1}", this.level == siagx._ipcg ? "Fatal" : "Warning", (int)this.description);
		}
	}
}
