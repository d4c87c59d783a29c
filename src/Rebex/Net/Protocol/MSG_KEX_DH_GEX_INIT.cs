/*
 * Group-exchange init message: hands a reader or a public key to MSG_MpInt with the KexDhGexInit
 * type code.
 */
namespace Rebex.Net.Protocol
{
	internal class MSG_KEX_DH_GEX_INIT : MSG_MpInt
	{
		public MSG_KEX_DH_GEX_INIT(PacketBuffer reader) : base(reader, PacketType.KexDhGexInit)
		{
		}

		public MSG_KEX_DH_GEX_INIT(byte[] publicKey) : base(publicKey, PacketType.KexDhGexInit)
		{
		}
	}
}
