/*
 * GSSAPI continue message: one binary-string token exchanged while the security context is set up,
 * under the KexDhReply type code.
 */
using Rebex;
using Rebex.Net;
using Rebex.Security.Cryptography;
using pririvia;

namespace Rebex.Net.Protocol
{
	internal class MSG_KEXGSS_CONTINUE : Packet
	{
		private readonly byte[] outputToken;

		protected override void InnerSerialize(PacketBuffer writer)
		{
			writer.WriteSsh2BinaryString(this.outputToken);
		}

		/// <summary>
		/// The token is stored as given, without a copy or a null check, and is written unchanged
		/// by InnerSerialize.
		/// </summary>
		public MSG_KEXGSS_CONTINUE(byte[] outputToken) : base(PacketType.KexDhReply)
		{
			this.outputToken = outputToken;
		}

		public MSG_KEXGSS_CONTINUE(PacketBuffer reader) : base(PacketType.KexDhReply)
		{
			try
			{
				// The whole body is the one token, so a short or malformed body becomes a
				// PacketParseError.
				this.outputToken = reader.ReadSsh2BinaryString();
			}
			catch (ReaderException ex)
			{
				throw new SshException(false, SshProblem.PacketParseError, "Error while parsing packet.", ex);
			}
		}

		public byte[] OutputToken
		{
			get
			{
				return this.outputToken;
			}
		}
	}
}
