/*
 * Holds one certificate-extension filter as two byte slices, an OID and its values, plus a flag
 * that is set only when both slices passed the null checks. OidFiltersCertificateRequestExtension
 * sizes and writes its filter list from these slices.
 */
using System;
using Rebex.Net.Tls13;

namespace HttpLib
{
	internal struct OfferedTlsExtension : IEquatable<OfferedTlsExtension>
	{
		/// <summary>
		/// False only on default(OfferedTlsExtension); the constructor sets it after both null
		/// checks pass.
		/// </summary>
		private readonly bool mIsInitialized;

		private readonly pririvia.ArraySlice<byte> mCertificateExtensionOid;

		private readonly pririvia.ArraySlice<byte> mCertificateExtendionValues;

		public bool IsInitialized
		{
			get
			{
				return this.mIsInitialized;
			}
		}

		public pririvia.ArraySlice<byte> CertificateExtensionOid
		{
			get
			{
				return this.mCertificateExtensionOid;
			}
		}

		public pririvia.ArraySlice<byte> CertificateExtendionValues
		{
			get
			{
				return this.mCertificateExtendionValues;
			}
		}

		public OfferedTlsExtension(pririvia.ArraySlice<byte> certificateExtensionOid, pririvia.ArraySlice<byte> certificateExtensionValues)
		{
			this = default(OfferedTlsExtension);
			if (certificateExtensionOid.IsNull)
			{
				throw new ArgumentNullException("certificateExtensionOid");
			}
			if (certificateExtensionValues.IsNull)
			{
				throw new ArgumentNullException("certificateExtensionValues");
			}
			this.mCertificateExtensionOid = certificateExtensionOid;
			this.mCertificateExtendionValues = certificateExtensionValues;
			this.mIsInitialized = true;
		}

		public bool Equals(OfferedTlsExtension other)
		{
			// Compares only the two slices and ignores IsInitialized.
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
			// Combines the two slice hashes with the multiplier 397, matching the fields that
			// Equals compares.
			return this.CertificateExtensionOid.GetHashCode() * 397 ^ this.CertificateExtendionValues.GetHashCode();
		}
	}
}
