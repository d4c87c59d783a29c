namespace pririvia
{
	/// <summary>
	/// The role of this end, as the receive nodes log it.
	/// </summary>
	internal sealed class aihpx
	{
		private static readonly aihpx Client = new aihpx(kzcfd.botwi, "client");

		private static readonly aihpx Server = new aihpx(kzcfd.txvgr, "server");

		private aihpx(kzcfd role, string name)
		{
			this.qsexj = role;
			this.gmkam = name;
		}

		public kzcfd qsexj { get; private set; }

		public string gmkam { get; private set; }

		public static aihpx aqhpb(kzcfd role)
		{
			return role == kzcfd.txvgr ? Server : Client;
		}
	}
}
