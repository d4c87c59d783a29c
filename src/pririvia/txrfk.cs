namespace pririvia
{
	/// <summary>
	/// SSH_MSG_USERAUTH_GSSAPI_MIC (RFC 4462 3.5).
	/// </summary>
	internal sealed class txrfk
	{
		private readonly byte[] mic;

		public txrfk(PacketStream reader)
		{
			this.mic = reader.zzcdx();
		}

		/// <summary>
		/// Gets the message integrity code.
		/// </summary>
		public byte[] dnhpz
		{
			get { return this.mic; }
		}
	}
}
