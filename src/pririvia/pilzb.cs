using Rebex.Net.Protocol;

namespace pririvia
{
	/// <summary>
	/// SSH_MSG_CHANNEL_OPEN_CONFIRMATION (RFC 4254 5.1).
	/// </summary>
	internal sealed class pilzb : Packet
	{
		private readonly int recipientChannel;

		private readonly int senderChannel;

		private readonly long initialWindowSize;

		private readonly uint maximumPacketSize;

		public pilzb(int recipientChannel, int senderChannel, long initialWindowSize, uint maximumPacketSize) : base(PacketType.ChannelOpenConfirmation)
		{
			this.recipientChannel = recipientChannel;
			this.senderChannel = senderChannel;
			this.initialWindowSize = initialWindowSize;
			this.maximumPacketSize = maximumPacketSize;
		}

		/// <summary>
		/// Gets the sender's channel number.
		/// </summary>
		public int bxqge
		{
			get { return this.senderChannel; }
		}

		/// <summary>
		/// Gets the sender's initial window size.
		/// </summary>
		public long dfpjp
		{
			get { return this.initialWindowSize; }
		}

		/// <summary>
		/// Gets the largest packet the sender accepts.
		/// </summary>
		public uint wygnz
		{
			get { return this.maximumPacketSize; }
		}

		protected override void InnerSerialize(PacketBuffer writer)
		{
			writer.hihor(this.recipientChannel);
			writer.hihor(this.senderChannel);
			writer.WriteUInt32((uint)this.initialWindowSize);
			writer.WriteUInt32(this.maximumPacketSize);
		}
	}
}
