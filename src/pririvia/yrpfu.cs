namespace pririvia
{
	/// <summary>
	/// The CNG algorithm a key provider is opened with, e.g. "RSA", "DH", "ECDSA_P256" or "ML-DSA".
	/// </summary>
	internal struct yrpfu
	{
		public static readonly yrpfu aifdj = new yrpfu("RSA");

		public static readonly yrpfu socss = new yrpfu("DH");

		private readonly string name;

		public yrpfu(string name)
		{
			this.name = name;
		}

		public string gnuwl
		{
			get { return name; }
		}

		public override string ToString()
		{
			return name;
		}
	}
}
