using HandshakeType = Rebex.Net.HandshakeType;

namespace pririvia
{
	/// <summary>
	/// The cookie extension (RFC 8446, 4.2.2) that a HelloRetryRequest carries and the second
	/// ClientHello echoes.
	/// </summary>
	internal class wcxmr : TlsExtension
	{
		[ommug]
		private ArraySlice<byte> cookie;

		public wcxmr(ArraySlice<byte> data, HandshakeType role) : base(ExtensionType.pkvjh, data, role)
		{
			Decode();
		}

		/// <summary>
		/// The cookie bytes.
		/// </summary>
		public ArraySlice<byte> Cookie => cookie;

		private void Decode()
		{
			using (var reader = lcclm.cdvvz.eavur(Data))
			{
				var extensionLength = reader.ReadUInt16();
				var length = reader.ReadUInt16();
				if (length == 0 || length + 2 != extensionLength)
				{
					ThrowInvalidData();
				}
				cookie = reader.pcoid(length);
				if (!gmdog.wsobb(reader))
				{
					ThrowInvalidData();
				}
			}
		}

		protected override ushort ComputeLength()
		{
			return (ushort)(2 + cookie.Count);
		}

		protected override void EncodeContent(PacketStream stream)
		{
			stream.WriteUInt16(ComputeLength());
			stream.WriteUInt16((ushort)cookie.Count);
			ayice.pggai(stream, cookie);
		}
	}
}
