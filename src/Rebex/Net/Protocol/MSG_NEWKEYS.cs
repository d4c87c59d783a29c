/*
 * New-keys message with an empty body: only the type byte is sent, and the reader constructor
 * consumes nothing.
 */
using Rebex;
using Rebex.Net;
using Rebex.Security.Cryptography;

namespace Rebex.Net.Protocol
{
	internal class MSG_NEWKEYS : Packet
	{
		protected override void InnerSerialize(PacketBuffer writer)
		{
		}

		public MSG_NEWKEYS(PacketBuffer reader) : base(PacketType.NewKeys)
		{
		}

		public MSG_NEWKEYS() : base(PacketType.NewKeys)
		{
		}
	}
}
