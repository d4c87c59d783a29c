using System.Text;

namespace pririvia
{
	/// <summary>
	/// SSH_MSG_CHANNEL_OPEN (RFC 4254 5.1): the channel type, the sender's channel number, its
	/// initial window size and its maximum packet size.
	/// </summary>
	internal sealed class sgyyb
	{
		private readonly string channelType;

		private readonly int senderChannel;

		private readonly long initialWindowSize;

		private readonly uint maximumPacketSize;

		public sgyyb(PacketStream reader)
		{
			this.channelType = Encoding.UTF8.GetString(reader.zzcdx());
			this.senderChannel = reader.nbtge();
			this.initialWindowSize = reader.ReadUInt32();
			this.maximumPacketSize = reader.ReadUInt32();
		}

		/// <summary>
		/// Gets the channel type.
		/// </summary>
		public string ChannelType
		{
			get { return this.channelType; }
		}

		/// <summary>
		/// Gets the sender's channel number.
		/// </summary>
		public int kslmw
		{
			get { return this.senderChannel; }
		}

		/// <summary>
		/// Gets the sender's initial window size.
		/// </summary>
		public long eqqdp
		{
			get { return this.initialWindowSize; }
		}

		/// <summary>
		/// Gets the largest packet the sender accepts.
		/// </summary>
		public uint yfbxa
		{
			get { return this.maximumPacketSize; }
		}
	}
}
