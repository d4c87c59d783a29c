using Rebex.Net.Protocol;

namespace pririvia
{
	/// <summary>
	/// SSH_MSG_CHANNEL_WINDOW_ADJUST: the bytes the receiver adds to the window.
	/// </summary>
	internal sealed class syfzc : xfkga
	{
		private readonly uint increment;

		public syfzc(uint increment) : base(PacketType.ChannelWindowAdjust)
		{
			this.increment = increment;
		}

		public override void ljgen(PacketStream writer)
		{
			writer.WriteUInt32(this.increment);
		}
	}
}
