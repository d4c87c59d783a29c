/*
 * Holds the elliptic-curve key exchange reply: host key, public key and signature over the
 * exchange hash, each a length-prefixed binary string, under the KexDhReply type code. The same
 * fixed order is used for writing and reading.
 */
using pririvia;

namespace Rebex.Net.Protocol
{
	internal class MSG_KEXECDH_REPLY : Packet
	{
		private byte[] mlHostKey;

		private byte[] mlPublicKey;

		private byte[] mlHashSignature;

		/// <summary>
		/// The write order must match the reader constructor exactly; swapping any two fields would
		/// misplace bytes for the receiving side.
		/// </summary>
		protected override void InnerSerialize(PacketBuffer writer)
		{
			writer.WriteSsh2BinaryString(this.mlHostKey);
			writer.WriteSsh2BinaryString(this.mlPublicKey);
			writer.WriteSsh2BinaryString(this.mlHashSignature);
		}

		public MSG_KEXECDH_REPLY(PacketBuffer reader) : base(PacketType.KexDhReply)
		{
			try
			{
				this.mlHostKey = reader.ReadSsh2BinaryString();
				this.mlPublicKey = reader.ReadSsh2BinaryString();
				this.mlHashSignature = reader.ReadSsh2BinaryString();
			}
			catch (ReaderException ex)
			{
				throw new SshException(false, SshProblem.PacketParseError, "Error while parsing packet.", ex);
			}
		}

		/// <summary>
		/// Arrays are stored as given, without copying or null checks, and the getters return these
		/// same instances.
		/// </summary>
		public MSG_KEXECDH_REPLY(byte[] mlHostKey, byte[] mlPublicKey, byte[] mlHashSignature) : base(PacketType.KexDhReply)
		{
			this.mlHostKey = mlHostKey;
			this.mlPublicKey = mlPublicKey;
			this.mlHashSignature = mlHashSignature;
		}

		public byte[] GetPublicKey()
		{
			return this.mlPublicKey;
		}

		public byte[] GetHashSignature()
		{
			return this.mlHashSignature;
		}

		public byte[] GetHostKey()
		{
			return this.mlHostKey;
		}
	}
}
