using Rebex.Net.Protocol;

namespace pririvia
{
	/// <summary>
	/// SSH_MSG_USERAUTH_GSSAPI_TOKEN (RFC 4462 3.4).
	/// </summary>
	internal sealed class lsujn : Packet
	{
		private readonly byte[] token;

		public lsujn(PacketStream reader) : base(PacketType.UserAuthGssapiToken)
		{
			this.token = reader.zzcdx();
		}

		public lsujn(byte[] token) : base(PacketType.UserAuthGssapiToken)
		{
			this.token = token;
		}

		/// <summary>
		/// Gets the token.
		/// </summary>
		public byte[] qnsnj
		{
			get { return this.token; }
		}

		protected override void InnerSerialize(PacketBuffer writer)
		{
			writer.WriteSsh2BinaryString(this.token);
		}
	}
}
