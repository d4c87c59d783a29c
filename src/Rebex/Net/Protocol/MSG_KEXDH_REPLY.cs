/*
 * Diffie-Hellman key exchange reply: the host key as a binary string, the server's public value
 * as an mpint and the signature over the exchange hash as a binary string. The type code comes
 * from the subclass, so the plain and the group-exchange reply share the layout.
 */
using pririvia;

namespace Rebex.Net.Protocol
{
	internal class MSG_KEXDH_REPLY : Packet
	{
		private readonly byte[] hostKey;

		private readonly byte[] publicKey;

		private readonly byte[] hashSignature;

		protected override void InnerSerialize(PacketBuffer writer)
		{
			writer.WriteSsh2BinaryString(this.hostKey);
			writer.WriteMpInt(this.publicKey);
			writer.WriteSsh2BinaryString(this.hashSignature);
		}

		protected MSG_KEXDH_REPLY(PacketBuffer reader, PacketType type) : base(type)
		{
			try
			{
				this.hostKey = reader.ReadSsh2BinaryString();
				this.publicKey = reader.ReadMpInt();
				this.hashSignature = reader.ReadSsh2BinaryString();
			}
			catch (ReaderException ex)
			{
				throw new SshException(false, SshProblem.PacketParseError, "Error while parsing packet.", ex);
			}
		}

		protected MSG_KEXDH_REPLY(byte[] hostKey, byte[] publicKey, byte[] hashSignature, PacketType type) : base(type)
		{
			this.hostKey = hostKey;
			this.publicKey = publicKey;
			this.hashSignature = hashSignature;
		}
	}
}
