namespace pririvia
{
	internal class pnjfi
	{
		private readonly string identity;

		public pnjfi(string identity)
		{
			this.identity = identity;
		}

		public string sjezz
		{
			get
			{
				return this.identity;
			}
		}
	}
}
