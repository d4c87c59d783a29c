using HandshakeType = Rebex.Net.HandshakeType;

namespace pririvia
{
	/// <summary>
	/// Reads ClientHello messages (RFC 8446, 4.1.2).
	/// </summary>
	internal class azozo : HandshakeMessageReader<bnhng>
	{
		private const int RandomLength = 32;

		public azozo(onidu versions, momci readers) : base(versions, readers)
		{
		}

		protected override HandshakeType MessageType
		{
			get { return HandshakeType.ClientHello; }
		}

		protected override bnhng Read(BigEndianDataReader reader, ArraySlice<byte> encoded)
		{
			TlsProtocolVersion version = (TlsProtocolVersion)reader.ReadUInt16();
			ArraySlice<byte> random = reader.pcoid(RandomLength);
			ArraySlice<byte> sessionId = ReadVector8(reader);
			int suitesLength = reader.ReadUInt16();
			if (suitesLength % 2 != 0)
			{
				throw new Rebex.Net.Tls13.Tls13SyntaxException(StringUtil.Format(InvalidMessageFormat, HandshakeType.ClientHello));
			}
			ArraySlice<ushort> cipherSuites = gmdog.ykied(reader, ReadCipherSuite, suitesLength / 2);
			ArraySlice<byte> compressionMethods = ReadVector8(reader);
			rkqxa extensions = ReadExtensions(reader, HandshakeType.ClientHello);
			return new bnhng(version, random, sessionId, cipherSuites, compressionMethods, extensions, encoded);
		}

		private static ushort ReadCipherSuite(BigEndianDataReader reader)
		{
			return reader.ReadUInt16();
		}
	}
}
