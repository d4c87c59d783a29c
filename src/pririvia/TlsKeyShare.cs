namespace pririvia
{
	internal struct TlsKeyShare
	{
		private readonly NamedGroup namedGroup;

		private readonly bool generateKeyShare;

		public TlsKeyShare(NamedGroup namedGroup, bool generateKeyShare)
		{
			this.namedGroup = namedGroup;
			this.generateKeyShare = generateKeyShare;
		}

		public NamedGroup vjadx
		{
			get
			{
				return this.namedGroup;
			}
		}
	}
}
