using HandshakeType = Rebex.Net.HandshakeType;

namespace pririvia
{
	/// <summary>
	/// Reads CertificateRequest messages (RFC 8446, 4.3.2).
	/// </summary>
	internal class tgirj : HandshakeMessageReader<ggiib>
	{
		public tgirj(onidu versions, momci readers) : base(versions, readers)
		{
		}

		protected override HandshakeType MessageType
		{
			get { return HandshakeType.CertificateRequest; }
		}

		protected override ggiib Read(BigEndianDataReader reader, ArraySlice<byte> encoded)
		{
			ArraySlice<byte> context = ReadVector8(reader);
			return new ggiib(context, ReadExtensions(reader, HandshakeType.CertificateRequest), encoded);
		}
	}
}
