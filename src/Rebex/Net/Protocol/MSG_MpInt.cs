/*
 * Base of the messages whose body is one public value written as an mpint. Subclasses that put
 * fields in front of it override InnerSerialize and InnerDeserialize and call the base last.
 */
using pririvia;

namespace Rebex.Net.Protocol
{
	internal abstract class MSG_MpInt : Packet
	{
		private byte[] publicKey;

		protected MSG_MpInt(PacketBuffer reader, PacketType type) : base(type)
		{
			this.InnerDeserialize(reader);
		}

		protected MSG_MpInt(byte[] publicKey, PacketType type) : base(type)
		{
			this.publicKey = publicKey;
		}

		public byte[] GetPublicKey()
		{
			return this.publicKey;
		}

		protected override void InnerSerialize(PacketBuffer writer)
		{
			writer.WriteMpInt(this.publicKey);
		}

		protected virtual void InnerDeserialize(PacketBuffer reader)
		{
			try
			{
				this.publicKey = reader.ReadMpInt();
			}
			catch (ReaderException ex)
			{
				throw new SshException(false, SshProblem.PacketParseError, "Error while parsing packet.", ex);
			}
		}
	}
}
