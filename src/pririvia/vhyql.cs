using Rebex.Net.Protocol;

namespace pririvia
{
	/// <summary>
	/// The Diffie-Hellman key exchange reply message (RFC 4253 8): the host key, the server's
	/// public value f and the signature of the exchange hash.
	/// </summary>
	internal class vhyql : MSG_KEXDH_REPLY
	{
		public vhyql(byte[] hostKey, byte[] publicKey, byte[] hashSignature) : base(hostKey, publicKey, hashSignature, PacketType.KexDhReply)
		{
		}
	}
}
