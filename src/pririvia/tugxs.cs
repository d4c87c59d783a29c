using Rebex.Net.Protocol;

namespace pririvia
{
	/// <summary>
	/// The Diffie-Hellman key exchange init message (RFC 4253 8): the client's public value e.
	/// </summary>
	internal class tugxs : MSG_MpInt
	{
		public tugxs(PacketBuffer reader) : base(reader, PacketType.KexDhInit)
		{
		}
	}
}
