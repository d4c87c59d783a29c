using HandshakeType = Rebex.Net.HandshakeType;

namespace pririvia
{
	/// <summary>
	/// Reads NewSessionTicket messages (RFC 8446, 4.6.1).
	/// </summary>
	internal class bmdgc : HandshakeMessageReader<NewSessionTicketMessage>
	{
		public bmdgc(onidu versions, momci readers) : base(versions, readers)
		{
		}

		protected override HandshakeType MessageType
		{
			get { return HandshakeType.NewSessionTicket; }
		}

		protected override NewSessionTicketMessage Read(BigEndianDataReader reader, ArraySlice<byte> encoded)
		{
			uint lifetime = reader.ReadUInt32();
			uint ageAdd = reader.ReadUInt32();
			ArraySlice<byte> nonce = ReadVector8(reader);
			ArraySlice<byte> ticket = ReadVector16(reader);
			return new NewSessionTicketMessage(lifetime, ageAdd, nonce, ticket, ReadExtensions(reader, HandshakeType.NewSessionTicket), encoded);
		}
	}
}
