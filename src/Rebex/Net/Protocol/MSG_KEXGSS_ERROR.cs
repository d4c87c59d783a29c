/*
 * GSSAPI error message: major and minor status codes, a text message and a language tag, under the
 * KexDhGexRequest type code. The language tag is always written empty and is discarded when read.
 * ToString turns the fields into one line of text.
 */
using System;
using Rebex;
using Rebex.Net;
using Rebex.Security.Cryptography;
using pririvia;

namespace Rebex.Net.Protocol
{
	internal class MSG_KEXGSS_ERROR : Packet
	{
		private int majorStatus;

		private int minorStatus;

		private string message;

		protected override void InnerSerialize(PacketBuffer writer)
		{
			writer.WriteInt32(this.majorStatus);
			writer.WriteInt32(this.minorStatus);
			writer.WriteSsh2String(this.message);
			// The language tag is never stored, so an empty string is written every time.
			writer.WriteSsh2String(string.Empty);
		}

		public MSG_KEXGSS_ERROR(PacketBuffer reader) : base(PacketType.KexDhGexRequest)
		{
			try
			{
				this.majorStatus = reader.ReadInt32();
				this.minorStatus = reader.ReadInt32();
				this.message = reader.ReadSsh2String();
				// The language tag is read only to move the reader past it.
				reader.ReadSsh2String();
			}
			catch (ReaderException ex)
			{
				throw new SshException(false, SshProblem.PacketParseError, "Error while parsing packet.", ex);
			}
		}

		public MSG_KEXGSS_ERROR(int major, int minor, string text) : base(PacketType.KexDhGexRequest)
		{
			this.majorStatus = major;
			this.minorStatus = minor;
			this.message = text;
		}

		public int MajorStatus
		{
			get
			{
				return this.majorStatus;
			}
		}

		public int MinorStatus
		{
			get
			{
				return this.minorStatus;
			}
		}

		public string Message
		{
			get
			{
				return this.message;
			}
		}

		/// <summary>
		/// Trims trailing spaces and periods, then appends the codes. For example, the message
		/// "Context expired. " with major 3 and minor 7 gives "Context expired(3.7).". A null
		/// message throws NullReferenceException.
		/// </summary>
		public override string ToString()
		{
			string text = this.message.TrimEnd(new char[]
			{
				' ',
				'.'
			});
			return string.Concat(new string[]
			{
				text,
				"(",
				this.majorStatus.ToString(),
				".",
				this.minorStatus.ToString(),
				")."
			});
		}
	}
}
