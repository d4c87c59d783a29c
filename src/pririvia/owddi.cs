using HandshakeType = Rebex.Net.HandshakeType;

namespace pririvia
{
	/// <summary>
	/// Reads ServerHello and HelloRetryRequest messages (RFC 8446, 4.1.3).
	/// </summary>
	internal class owddi : HandshakeMessageReader<dqnuj>
	{
		private const int RandomLength = 32;

		public owddi(onidu versions, momci readers) : base(versions, readers)
		{
		}

		protected override HandshakeType MessageType
		{
			get { return HandshakeType.ServerHello; }
		}

		protected override dqnuj Read(BigEndianDataReader reader, ArraySlice<byte> encoded)
		{
			TlsProtocolVersion version = (TlsProtocolVersion)reader.ReadUInt16();
			ArraySlice<byte> random = reader.pcoid(RandomLength);
			ArraySlice<byte> sessionId = ReadVector8(reader);
			ushort cipherSuite = reader.ReadUInt16();
			byte compressionMethod = reader.chgzi();
			rkqxa extensions = ReadExtensions(reader, HandshakeType.ServerHello);
			return new dqnuj(version, random, sessionId, cipherSuite, compressionMethod, extensions, encoded);
		}
	}
}
