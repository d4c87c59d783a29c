using HandshakeType = Rebex.Net.HandshakeType;

namespace pririvia
{
	/// <summary>
	/// Reads EncryptedExtensions messages (RFC 8446, 4.3.1).
	/// </summary>
	internal class ambeg : HandshakeMessageReader<kybxk>
	{
		public ambeg(onidu versions, momci readers) : base(versions, readers)
		{
		}

		protected override HandshakeType MessageType
		{
			get { return HandshakeType.EncryptedExtensions; }
		}

		protected override kybxk Read(BigEndianDataReader reader, ArraySlice<byte> encoded)
		{
			return new kybxk(ReadExtensions(reader, HandshakeType.EncryptedExtensions), encoded);
		}
	}
}
