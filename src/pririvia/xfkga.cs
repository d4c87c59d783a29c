using Rebex.Net.Protocol;

namespace pririvia
{
	/// <summary>
	/// A message of a channel (RFC 4254 5): its body follows the recipient channel number, which
	/// the channel writes itself.
	/// </summary>
	internal abstract class xfkga
	{
		private readonly PacketType type;

		protected xfkga(PacketType type)
		{
			this.type = type;
		}

		/// <summary>
		/// Gets the message type.
		/// </summary>
		public PacketType jmdpr
		{
			get { return this.type; }
		}

		/// <summary>
		/// Writes the body of the message.
		/// </summary>
		public abstract void ljgen(PacketStream writer);
	}
}
