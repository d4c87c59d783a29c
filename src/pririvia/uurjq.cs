using HandshakeType = Rebex.Net.HandshakeType;

namespace pririvia
{
	/// <summary>
	/// The padding extension (RFC 7685): a ClientHello grows by a run of zero bytes.
	/// </summary>
	internal class uurjq : TlsExtension
	{
		[ommug]
		private int paddingLength;

		public uurjq(ArraySlice<byte> data, HandshakeType role) : base(ExtensionType.vdqmh, data, role)
		{
			Decode();
		}

		/// <summary>
		/// The number of padding bytes.
		/// </summary>
		public int PaddingLength => paddingLength;

		private void Decode()
		{
			using (var reader = lcclm.cdvvz.eavur(Data))
			{
				paddingLength = reader.ReadUInt16();
				reader.sklwb(paddingLength);
				if (!gmdog.wsobb(reader))
				{
					ThrowInvalidData();
				}
			}
		}

		protected override ushort ComputeLength()
		{
			return (ushort)paddingLength;
		}

		protected override void EncodeContent(PacketStream stream)
		{
			stream.WriteUInt16((ushort)paddingLength);
			stream.vnakw(paddingLength);
		}
	}
}
