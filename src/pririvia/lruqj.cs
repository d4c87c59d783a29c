namespace pririvia
{
	internal struct lruqj
	{
		private readonly ihvgf namedGroup;

		private readonly bool generateKeyShare;

		public lruqj(ihvgf namedGroup, bool generateKeyShare)
		{
			this.namedGroup = namedGroup;
			this.generateKeyShare = generateKeyShare;
		}

		public ihvgf vjadx
		{
			get
			{
				return this.namedGroup;
			}
		}
	}
}
