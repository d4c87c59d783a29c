namespace pririvia
{
	internal struct TlsKeyShare
	{
		private readonly ihvgf namedGroup;

		private readonly bool generateKeyShare;

		public TlsKeyShare(ihvgf namedGroup, bool generateKeyShare)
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
