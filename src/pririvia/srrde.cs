using HandshakeType = Rebex.Net.HandshakeType;

namespace pririvia
{
	/// <summary>
	/// Reads Finished messages (RFC 8446, 4.4.4); the verify_data is the whole body.
	/// </summary>
	internal class srrde : HandshakeMessageReader<Tls13FinishedMessage>
	{
		public srrde(onidu versions, momci readers) : base(versions, readers)
		{
		}

		protected override HandshakeType MessageType
		{
			get { return HandshakeType.Finished; }
		}

		protected override Tls13FinishedMessage Read(BigEndianDataReader reader, ArraySlice<byte> encoded)
		{
			return new Tls13FinishedMessage(reader.pcoid(reader.kmzrg - reader.nkkoq), encoded);
		}
	}
}
