namespace pririvia
{
	internal sealed class hekuv
	{
		private readonly tcpcj level;

		private readonly szats description;

		public hekuv(tcpcj level, szats description)
		{
			this.level = level;
			this.description = description;
		}

		public hekuv(byte level, byte description) : this((tcpcj)level, (szats)description)
		{
		}

		public szats Description
		{
			get
			{
				return this.description;
			}
		}
	}
}
