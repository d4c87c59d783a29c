using Rebex.Net.Protocol;

namespace pririvia
{
	/// <summary>
	/// SSH_MSG_USERAUTH_PK_OK (RFC 4252 7): the key the server would accept.
	/// </summary>
	internal sealed class ygbgr : Packet
	{
		private readonly string algorithm;

		private readonly byte[] keyBlob;

		public ygbgr(string algorithm, byte[] keyBlob) : base(PacketType.UserAuthPkOk)
		{
			this.algorithm = algorithm;
			this.keyBlob = keyBlob;
		}

		protected override void InnerSerialize(PacketBuffer writer)
		{
			writer.WriteSsh2String(this.algorithm);
			writer.WriteSsh2BinaryString(this.keyBlob);
		}
	}
}
