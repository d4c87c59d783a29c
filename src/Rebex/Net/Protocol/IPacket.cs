namespace Rebex.Net.Protocol
{
	/// <summary>
	/// A transport message that can write itself, type byte first, into a packet buffer.
	/// </summary>
	internal interface IPacket
	{
		void Serialize(PacketBuffer writer);
	}
}
