namespace pririvia
{
	/// <summary>
	/// What a TlsSocketImpl runs on: the channel and socket below it, the dataflow factory and the public socket it serves.
	/// </summary>
	internal class uohnj
	{
		public ISocketChannel mdemm { get; set; }

		public Rebex.Net.ISocket trbup { get; set; }

		public pczeh zqrxe { get; set; }

		public Rebex.Net.TlsSocket fpihj { get; set; }
	}
}
