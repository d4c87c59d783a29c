/*
 * Encodes the OID-filters certificate-request extension from a caller-supplied list of
 * OfferedTlsExtension filters. Each filter is written as a 1-byte OID length, the OID, a 2-byte
 * values length and the values, after a leading total and a list length. EncodeContent calls
 * ComputeLength itself, so it does not depend on an earlier call.
 */
using Extension = pririvia.TlsExtension;
using ExtensionType = pririvia.ExtensionType;
using HandshakeType = Rebex.Net.HandshakeType;
using System;
using Rebex.Net.Tls13;

namespace HttpLib
{
	internal class OidFiltersCertificateRequestExtension : Extension, IEquatable<OidFiltersCertificateRequestExtension>
	{
		private readonly pririvia.ArraySlice<OfferedTlsExtension> mFilters;

		public OidFiltersCertificateRequestExtension(pririvia.ArraySlice<OfferedTlsExtension> filters, HandshakeType handshakeType)
			: base(ExtensionType.OidFilters, handshakeType)
		{
			if (filters.IsNull)
			{
				throw new ArgumentNullException("filters");
			}
			this.mFilters = filters;
		}

		public pririvia.ArraySlice<OfferedTlsExtension> Filters
		{
			get
			{
				return this.mFilters;
			}
		}

		public bool Equals(OidFiltersCertificateRequestExtension other)
		{
			return this.Filters.Equals(other.Filters);
		}

		public override bool Equals(object obj)
		{
			if (object.ReferenceEquals(null, obj))
			{
				return false;
			}
			return obj is OidFiltersCertificateRequestExtension && this.Equals((OidFiltersCertificateRequestExtension)obj);
		}

		public override int GetHashCode()
		{
			return this.Filters.GetHashCode();
		}

		protected override ushort ComputeLength()
		{
			int length = 2;
			foreach (OfferedTlsExtension filter in this.mFilters)
			{
				// One filter with a 3-byte OID and 5 bytes of values gives 2 + 1 + 3 + 2 + 5 = 13.
				length += 1 + filter.CertificateExtensionOid.Length + 2 + filter.CertificateExtendionValues.Length;
			}
			return (ushort)length;
		}

		protected override void EncodeContent(pririvia.PacketStream stream)
		{
			ushort length = this.ComputeLength();
			stream.WriteUInt16(length);
			// The list length leaves out the 2 bytes of the list-length field: 11 in the example
			// above.
			stream.WriteUInt16((ushort)(length - 2));
			foreach (OfferedTlsExtension filter in this.mFilters)
			{
				// The OID length goes out as one byte and the values length as two, matching the 1
				// and 2 counted in ComputeLength.
				stream.zzlll((byte)filter.CertificateExtensionOid.Length);
				pririvia.ayice.pggai(stream, filter.CertificateExtensionOid);
				stream.WriteUInt16((ushort)filter.CertificateExtendionValues.Length);
				pririvia.ayice.pggai(stream, filter.CertificateExtendionValues);
			}
		}
	}
}
