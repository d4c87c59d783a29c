namespace pririvia
{
	internal sealed class hekuv
	{
		private readonly tcpcj level;

		private readonly TlsAlertDescription description;

		public hekuv(tcpcj level, TlsAlertDescription description)
		{
			this.level = level;
			this.description = description;
		}

		public hekuv(byte level, byte description) : this((tcpcj)level, (TlsAlertDescription)description)
		{
		}

		public TlsAlertDescription Description
		{
			get
			{
				return this.description;
			}
		}
	}
}
