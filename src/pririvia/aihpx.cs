namespace pririvia
{
	/// <summary>
	/// The role of this end, as the receive nodes log it.
	/// </summary>
	internal sealed class aihpx
	{
		private static readonly aihpx Client = new aihpx("client");

		private static readonly aihpx Server = new aihpx("server");

		private aihpx(string name)
		{
			this.gmkam = name;
		}

		public string gmkam { get; private set; }

		public static aihpx aqhpb(ConnectionEnd role)
		{
			return role == ConnectionEnd.txvgr ? Server : Client;
		}
	}
}
