namespace pririvia
{
	/// <summary>
	/// The client's key share that the server chose: its named group and the client's public key.
	/// </summary>
	internal class nbuqa
	{
		private readonly NamedGroup group;

		[ommug]
		private readonly tzply<byte> keyExchange;

		public nbuqa(NamedGroup group, tzply<byte> keyExchange)
		{
			this.group = group;
			this.keyExchange = keyExchange;
		}

		/// <summary>
		/// The named group.
		/// </summary>
		public NamedGroup qjufx
		{
			get { return this.group; }
		}

		/// <summary>
		/// The client's public key.
		/// </summary>
		public tzply<byte> KeyExchange
		{
			get { return this.keyExchange; }
		}
	}
}
