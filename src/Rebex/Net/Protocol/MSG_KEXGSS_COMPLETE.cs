/*
 * GSSAPI complete message, built only for sending. It holds the public key as an mpint, the
 * message integrity code as a binary string, and then an optional output token, under the
 * KexDhGexInit type code.
 */
using Rebex;
using Rebex.Net;
using Rebex.Security.Cryptography;

namespace Rebex.Net.Protocol
{
	internal class MSG_KEXGSS_COMPLETE : Packet
	{
		private byte[] publicKey;

		private byte[] mic;

		private byte[] outputToken;

		/// <summary>
		/// A boolean flags the optional token. A null token writes only false; anything else writes
		/// true and then the token, so an empty non-null array still sets the flag.
		/// </summary>
		protected override void InnerSerialize(PacketBuffer writer)
		{
			writer.WriteMpInt(this.publicKey);
			writer.WriteSsh2BinaryString(this.mic);
			if (this.outputToken != null)
			{
				writer.WriteBoolean(true);
				writer.WriteSsh2BinaryString(this.outputToken);
				return;
			}
			writer.WriteBoolean(false);
		}

		public MSG_KEXGSS_COMPLETE(byte[] publicKey, byte[] mic, byte[] outputToken) : base(PacketType.KexDhGexInit)
		{
			this.publicKey = publicKey;
			this.mic = mic;
			this.outputToken = outputToken;
		}

		public byte[] PublicKey
		{
			get
			{
				return this.publicKey;
			}
		}

		public byte[] Mic
		{
			get
			{
				return this.mic;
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
