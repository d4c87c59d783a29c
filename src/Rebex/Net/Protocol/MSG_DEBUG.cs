/*
 * Debug message: an always-display flag, a text message and a language tag, written and read in
 * that order. Locally built messages always use an empty language tag, and parsed fields have no
 * accessors here.
 */
using Rebex;
using Rebex.Net;
using Rebex.Security.Cryptography;
using pririvia;

namespace Rebex.Net.Protocol
{
	internal class MSG_DEBUG : Packet
	{
		private readonly bool alwaysDisplay;

		private readonly string message;

		private readonly string language;

		protected override void InnerSerialize(PacketBuffer writer)
		{
			// The write order must match the reader constructor, with the boolean first, or the
			// strings would be read from the wrong offset.
			writer.WriteBoolean(this.alwaysDisplay);
			writer.WriteSsh2String(this.message);
			writer.WriteSsh2String(this.language);
		}

		public MSG_DEBUG(PacketBuffer reader) : base(PacketType.Debug)
		{
			try
			{
				this.alwaysDisplay = reader.ReadBoolean();
				this.message = reader.ReadSsh2String();
				this.language = reader.ReadSsh2String();
			}
			catch (ReaderException ex)
			{
				throw new SshException(false, SshProblem.PacketParseError, "Error while parsing packet.", ex);
			}
		}

		public MSG_DEBUG(bool alwaysDisplay, string message) : base(PacketType.Debug)
		{
			this.alwaysDisplay = alwaysDisplay;
			this.message = message;
			this.language = "";
		}
	}
}
