using HandshakeType = Rebex.Net.HandshakeType;
using System.IO;
using System.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// The status_request extension (RFC 6066, 8; RFC 8446, 4.4.2.1): an OCSP request in the
	/// ClientHello, the OCSP response in a CertificateEntry, and no data elsewhere.
	/// </summary>
	internal class wcjoh : TlsExtension
	{
		private const byte OcspStatusType = 1;

		[ommug]
		private Optional<kvtrp> response;

		public wcjoh(ArraySlice<byte> data, HandshakeType role) : base(ExtensionType.szfsf, data, role)
		{
			Decode();
		}

		/// <summary>
		/// Whether the extension carries an OCSP response.
		/// </summary>
		public bool riqov
		{
			get { return response.HasValue; }
		}

		/// <summary>
		/// The OCSP response of a CertificateEntry.
		/// </summary>
		public Optional<kvtrp> jtoag
		{
			get { return response; }
		}

		private void Decode()
		{
			using (var reader = lcclm.cdvvz.eavur(Data))
			{
				var length = reader.ReadUInt16();
				if (length + 2 != Data.Count)
				{
					ThrowInvalidData();
				}
				if (length != 0)
				{
					if (reader.chgzi() != OcspStatusType)
					{
						ThrowInvalidData();
					}
					if (Role == HandshakeType.Certificate)
					{
						int responseLength = (int)new usbcb(Data[5], Data[4], Data[3]);
						reader.sklwb(3);
						if (responseLength == 0)
						{
							ThrowInvalidData();
						}
						try
						{
							response = kvtrp.tirbj(new MemoryStream(reader.hczkv(responseLength)), null);
						}
						catch (CryptographicException ex)
						{
							throw new Rebex.Net.Tls13.Tls13SyntaxException(StringUtil.Format(InvalidDataFormat, string.Empty, ExtensionType, string.Empty), ex);
						}
					}
					else
					{
						// responder_id_list and request_extensions
						reader.sklwb(reader.ReadUInt16());
						reader.sklwb(reader.ReadUInt16());
					}
				}
				if (!gmdog.wsobb(reader))
				{
					ThrowInvalidData();
				}
			}
		}

		protected override ushort ComputeLength()
		{
			return (ushort)(Data.Count - 2);
		}

		protected override void EncodeContent(PacketStream stream)
		{
			ayice.pggai(stream, Data);
		}
	}
}
