/*
 * Group-exchange reply: forwards a reader, or a host key, public key and hash signature, to
 * MSG_KEXDH_REPLY with the KexDhGexReply type code.
 */
namespace Rebex.Net.Protocol
{
	internal class MSG_KEX_DH_GEX_REPLY : MSG_KEXDH_REPLY
	{
		public MSG_KEX_DH_GEX_REPLY(PacketBuffer reader) : base(reader, PacketType.KexDhGexReply)
		{
		}

		public MSG_KEX_DH_GEX_REPLY(byte[] hostKey, byte[] publicKey, byte[] hashSignature) : base(hostKey, publicKey, hashSignature, PacketType.KexDhGexReply)
		{
		}
	}
}
