/*
 * GSSAPI key-exchange init message: puts a GSSAPI output token, as a binary string, in front of
 * the MSG_MpInt body, under the KexDhInit type code.
 */
using Rebex;
using Rebex.Net;
using Rebex.Security.Cryptography;
using pririvia;

namespace Rebex.Net.Protocol
{
	internal class MSG_KEXGSS_INIT : MSG_MpInt
	{
		private byte[] outputToken;

		/// <summary>
		/// The token goes first, then the base body; InnerDeserialize reads in the same order, so
		/// the two methods must change together.
		/// </summary>
		protected override void InnerSerialize(PacketBuffer writer)
		{
			writer.WriteSsh2BinaryString(this.outputToken);
			base.InnerSerialize(writer);
		}

		protected override void InnerDeserialize(PacketBuffer reader)
		{
			try
			{
				this.outputToken = reader.ReadSsh2BinaryString();
			}
			catch (ReaderException ex)
			{
				// A failure while reading the token stops parsing before the base body is read.
				throw new SshException(false, SshProblem.PacketParseError, "Error while parsing packet.", ex);
			}
			base.InnerDeserialize(reader);
		}

		public MSG_KEXGSS_INIT(PacketBuffer reader) : base(reader, PacketType.KexDhInit)
		{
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
