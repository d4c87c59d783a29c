/*
 * Disconnect message: a 32-bit reason code, a description and a language tag. Reading is lenient
 * about the two strings. IsProtected reports the message as not protected, unlike the base
 * default.
 */
using Rebex;
using Rebex.Net;
using Rebex.Security.Cryptography;
using pririvia;

namespace Rebex.Net.Protocol
{
	internal class MSG_DISCONNECT : Packet
	{
		private readonly int reasonCode;

		private readonly string description;

		private readonly string language;

		protected override void InnerSerialize(PacketBuffer writer)
		{
			writer.WriteInt32(this.reasonCode);
			writer.WriteSsh2String(this.description);
			writer.WriteSsh2String(this.language);
		}

		/// <summary>
		/// Only the reason code is required. If either string cannot be read, both fall back to
		/// "Disconnecting" and an empty tag, so a readable description is dropped when only the
		/// language tag is missing.
		/// </summary>
		public MSG_DISCONNECT(PacketBuffer reader) : base(PacketType.Disconnect)
		{
			try
			{
				this.reasonCode = reader.ReadInt32();
				try
				{
					this.description = reader.ReadSsh2String();
					this.language = reader.ReadSsh2String();
				}
				catch (ReaderException)
				{
					this.description = "Disconnecting";
					this.language = "";
				}
			}
			catch (ReaderException ex)
			{
				// Reached only when the reason code itself cannot be read, because failures on the
				// strings are caught by the inner handler.
				throw new SshException(false, SshProblem.PacketParseError, "Error while parsing packet.", ex);
			}
		}

		/// <summary>
		/// The reason value is cast to its integer and used as the reason code; the language
		/// tag is always empty.
		/// </summary>
		public MSG_DISCONNECT(SshProblem reason, string description) : base(PacketType.Disconnect)
		{
			this.reasonCode = (int)reason;
			this.description = description;
			this.language = "";
		}

		public int ReasonCode
		{
			get
			{
				return this.reasonCode;
			}
		}

		public string Description
		{
			get
			{
				return this.description;
			}
		}

		public override bool IsProtected
		{
			get
			{
				return false;
			}
		}
	}
}
