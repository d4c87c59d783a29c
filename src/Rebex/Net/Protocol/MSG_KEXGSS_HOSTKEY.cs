/*
 * GSSAPI host-key message: carries the server host key as one binary string, under the
 * KexDhGexReply type code.
 */
using Rebex;
using Rebex.Net;
using Rebex.Security.Cryptography;
using pririvia;

namespace Rebex.Net.Protocol
{
	internal class MSG_KEXGSS_HOSTKEY : Packet
	{
		private byte[] hostKey;

		protected override void InnerSerialize(PacketBuffer writer)
		{
			writer.WriteSsh2BinaryString(this.hostKey);
		}

		public MSG_KEXGSS_HOSTKEY(PacketBuffer reader) : base(PacketType.KexDhGexReply)
		{
			try
			{
				this.hostKey = reader.ReadSsh2BinaryString();
			}
			catch (ReaderException ex)
			{
				throw new SshException(false, SshProblem.PacketParseError, "Error while parsing packet.", ex);
			}
		}

		/// <summary>
		/// The key is stored as passed, and the HostKey getter returns that same array.
		/// </summary>
		public MSG_KEXGSS_HOSTKEY(byte[] hostKey) : base(PacketType.KexDhGexReply)
		{
			this.hostKey = hostKey;
		}

		public byte[] HostKey
		{
			get
			{
				return this.hostKey;
			}
		}
	}
}
