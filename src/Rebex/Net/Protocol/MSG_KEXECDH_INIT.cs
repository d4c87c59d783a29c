/*
 * Carries one public key for the elliptic-curve key exchange init message under the KexDhInit type
 * code, written and read as a single length-prefixed binary string.
 */
using pririvia;

namespace Rebex.Net.Protocol
{
	internal class MSG_KEXECDH_INIT : Packet
	{
		private byte[] mlPublicKey;

		protected override void InnerSerialize(PacketBuffer writer)
		{
			writer.WriteSsh2BinaryString(this.mlPublicKey);
		}

		public MSG_KEXECDH_INIT(PacketBuffer reader) : base(PacketType.KexDhInit)
		{
			try
			{
				this.mlPublicKey = reader.ReadSsh2BinaryString();
			}
			catch (ReaderException ex)
			{
				// Any read failure, such as a truncated body, is rethrown as an SshException with
				// PacketParseError, keeping the reader error as the inner exception.
				throw new SshException(false, SshProblem.PacketParseError, "Error while parsing packet.", ex);
			}
		}

		public MSG_KEXECDH_INIT(byte[] mlPublicKey) : base(PacketType.KexDhInit)
		{
			this.mlPublicKey = mlPublicKey;
		}

		/// <summary>
		/// Returns the stored array itself, so changes made by the caller show up in later
		/// serialization.
		/// </summary>
		public byte[] GetPublicKey()
		{
			return this.mlPublicKey;
		}
	}
}
