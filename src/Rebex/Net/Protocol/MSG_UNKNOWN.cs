/*
 * Wraps a message of unrecognised type: the first raw byte becomes the type and the rest is
 * written back unchanged, so serializing reproduces the input bytes.
 */
using Rebex;

namespace Rebex.Net.Protocol
{
	internal class MSG_UNKNOWN : Packet
	{
		private byte[] rawMessage;

		/// <summary>
		/// An empty array throws IndexOutOfRangeException at the indexing.
		/// </summary>
		public MSG_UNKNOWN(byte[] rawMessage) : base((PacketType)rawMessage[0])
		{
			this.rawMessage = rawMessage;
		}

		protected override void InnerSerialize(PacketBuffer writer)
		{
			writer.WriteRawBytes(this.rawMessage, 1, this.rawMessage.Length - 1);
		}
	}
}
