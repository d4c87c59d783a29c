using HandshakeType = Rebex.Net.HandshakeType;

namespace pririvia
{
	/// <summary>
	/// Reads KeyUpdate messages (RFC 8446, 4.6.3); a request other than 0 or 1 is refused with illegal_parameter.
	/// </summary>
	internal class odhlm : HandshakeMessageReader<KeyUpdateMessage>
	{
		public odhlm(onidu versions, momci readers) : base(versions, readers)
		{
		}

		protected override HandshakeType MessageType
		{
			get { return HandshakeType.KeyUpdate; }
		}

		protected override KeyUpdateMessage Read(BigEndianDataReader reader, ArraySlice<byte> encoded)
		{
			byte request = reader.chgzi();
			if (request > 1)
			{
				throw new Rebex.Net.Tls13.Tls13Exception("Invalid KeyUpdate request.", new Tls13Alert(Tls13AlertLevel.Fatal, Tls13AlertDescription.IllegalParameter));
			}
			return new KeyUpdateMessage(request == 1, encoded);
		}
	}
}
