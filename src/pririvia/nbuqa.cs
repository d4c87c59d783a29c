namespace pririvia
{
	/// <summary>
	/// The client's key share that the server chose: its named group and the client's public key.
	/// </summary>
	internal class nbuqa
	{
		private readonly NamedGroup group;

		[ommug]
		private readonly ArraySlice<byte> keyExchange;

		public nbuqa(NamedGroup group, ArraySlice<byte> keyExchange)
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
		public ArraySlice<byte> KeyExchange
		{
			get { return this.keyExchange; }
		}
	}
}
