using ExtensionType = pririvia.ulljb;
using HandshakeType = Rebex.Net.HandshakeType;
using System;
using Rebex.Net.Tls13;

namespace HttpLib
{
	internal class OidFiltersCertificateRequestExtension : Extension, IEquatable<OidFiltersCertificateRequestExtension>
	{
		private readonly pririvia.tzply<OfferedTlsExtension> mFilters;

		public OidFiltersCertificateRequestExtension(pririvia.tzply<OfferedTlsExtension> filters, HandshakeType handshakeType)
			: base(ExtensionType.OidFilters, handshakeType)
		{
			if (filters.IsNull)
			{
				throw new ArgumentNullException("filters");
			}
			this.mFilters = filters;
		}

		public pririvia.tzply<OfferedTlsExtension> Filters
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
	}
}
