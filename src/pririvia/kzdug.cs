using HandshakeType = Rebex.Net.HandshakeType;

namespace pririvia
{
	/// <summary>
	/// Reads EndOfEarlyData messages (RFC 8446, 4.5), which have no body.
	/// </summary>
	internal class kzdug : HandshakeMessageReader<cwezp>
	{
		public kzdug(onidu versions, momci readers) : base(versions, readers)
		{
		}

		protected override HandshakeType MessageType
		{
			get { return HandshakeType.EndOfEarlyData; }
		}

		protected override cwezp Read(BigEndianDataReader reader, ArraySlice<byte> encoded)
		{
			return new cwezp(encoded);
		}
	}
}
