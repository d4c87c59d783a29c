using Rebex.Net.Protocol;

namespace pririvia
{
	/// <summary>
	/// SSH_MSG_USERAUTH_SUCCESS (RFC 4252 5.1).
	/// </summary>
	internal sealed class ipguo : Packet
	{
		public ipguo() : base(PacketType.UserAuthSuccess)
		{
		}

		protected override void InnerSerialize(PacketBuffer writer)
		{
		}
	}
}
