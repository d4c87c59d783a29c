using System;
using Rebex.Net.Tls13;

namespace HttpLib
{
	internal struct OfferedTlsExtension : IEquatable<OfferedTlsExtension>
	{
		private readonly bool mIsInitialized;

		private readonly ReadOnlyArray<byte> mCertificateExtensionOid;

		private readonly ReadOnlyArray<byte> mCertificateExtendionValues;

		public bool IsInitialized
		{
			get
			{
				return this.mIsInitialized;
			}
		}

		public ReadOnlyArray<byte> CertificateExtensionOid
		{
			get
			{
				return this.mCertificateExtensionOid;
			}
		}

		public ReadOnlyArray<byte> CertificateExtendionValues
		{
			get
			{
				return this.mCertificateExtendionValues;
			}
		}

		public OfferedTlsExtension(ReadOnlyArray<byte> certificateExtensionOid, ReadOnlyArray<byte> certificateExtensionValues)
		{
			this = default(OfferedTlsExtension);
			if (certificateExtensionOid == (ReadOnlyArray<byte>)(byte[])null)
			{
				throw new ArgumentNullException("certificateExtensionOid");
			}
			if (certificateExtensionValues == (ReadOnlyArray<byte>)(byte[])null)
			{
				throw new ArgumentNullException("certificateExtensionValues");
			}
			this.mCertificateExtensionOid = certificateExtensionOid;
			this.mCertificateExtendionValues = certificateExtensionValues;
			this.mIsInitialized = true;
		}

		public bool Equals(OfferedTlsExtension other)
		{
			if (this.CertificateExtensionOid.Equals(other.CertificateExtensionOid))
			{
				return this.CertificateExtendionValues.Equals(other.CertificateExtendionValues);
			}
			return false;
		}

		public override bool Equals(object obj)
		{
			if (object.ReferenceEquals(null, obj))
			{
				return false;
			}
			return obj is OfferedTlsExtension && this.Equals((OfferedTlsExtension)obj);
		}

		public override int GetHashCode()
		{
			return this.CertificateExtensionOid.GetHashCode() * 397 ^ this.CertificateExtendionValues.GetHashCode();
		}
	}
}
