using HandshakeType = Rebex.Net.HandshakeType;

namespace pririvia
{
	/// <summary>
	/// Reads CertificateVerify messages (RFC 8446, 4.4.3).
	/// </summary>
	internal class renng : HandshakeMessageReader<qiibd>
	{
		public renng(onidu versions, momci readers) : base(versions, readers)
		{
		}

		protected override HandshakeType MessageType
		{
			get { return HandshakeType.CertificateVerify; }
		}

		protected override qiibd Read(BigEndianDataReader reader, ArraySlice<byte> encoded)
		{
			TlsSignatureSchemeID algorithm = (TlsSignatureSchemeID)reader.ReadUInt16();
			return new qiibd(algorithm, ReadVector16(reader), encoded);
		}
	}
}
