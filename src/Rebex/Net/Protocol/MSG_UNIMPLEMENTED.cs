/*
 * Unimplemented message: one 32-bit integer naming the sequence number of a received packet the
 * sender did not handle.
 */
using Rebex;
using Rebex.Net;
using Rebex.Security.Cryptography;
using pririvia;

namespace Rebex.Net.Protocol
{
	internal class MSG_UNIMPLEMENTED : Packet
	{
		private readonly int sequenceNumber;

		protected override void InnerSerialize(PacketBuffer writer)
		{
			writer.WriteInt32(this.sequenceNumber);
		}

		public MSG_UNIMPLEMENTED(PacketBuffer reader) : base(PacketType.Unimplemented)
		{
			try
			{
				this.sequenceNumber = reader.ReadInt32();
			}
			catch (ReaderException ex)
			{
				throw new SshException(false, SshProblem.PacketParseError, "Error while parsing packet.", ex);
			}
		}

		/// <summary>
		/// The rejected packet's sequence number is stored as given, with no range check, and is
		/// written back unchanged.
		/// </summary>
		public MSG_UNIMPLEMENTED(int rejectedSequenceNumber) : base(PacketType.Unimplemented)
		{
			this.sequenceNumber = rejectedSequenceNumber;
		}

		public int SequenceNumber
		{
			get
			{
				return this.sequenceNumber;
			}
		}
	}
}
