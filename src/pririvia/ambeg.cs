using nkpvi = Rebex.Net.HandshakeType;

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

		protected override nkpvi MessageType
		{
			get { return nkpvi.EncryptedExtensions; }
		}

		protected override kybxk Read(BigEndianDataReader reader, ArraySlice<byte> encoded)
		{
			return new kybxk(ReadExtensions(reader, nkpvi.EncryptedExtensions), encoded);
		}
	}
}
