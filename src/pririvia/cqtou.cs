using Rebex.Net.Protocol;

namespace pririvia
{
	/// <summary>
	/// SSH_MSG_USERAUTH_BANNER (RFC 4252 5.4).
	/// </summary>
	internal sealed class cqtou : Packet
	{
		private readonly string message;

		public cqtou(string message) : base(PacketType.UserAuthBanner)
		{
			this.message = message;
		}

		protected override void InnerSerialize(PacketBuffer writer)
		{
			writer.WriteSsh2String(this.message);
			writer.WriteSsh2String("");
		}
	}
}
