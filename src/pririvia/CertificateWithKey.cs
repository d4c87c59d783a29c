/*
 * Keeps a certificate's DER bytes and thumbprint, taken at construction, beside a separate private
 * key, and rebuilds either certificate type from those bytes on demand.
 */
namespace pririvia
{
	using Rebex.Security.Certificates;
	using Rebex.Security.Cryptography.Pkcs;
	using System.Security.Cryptography.X509Certificates;

	internal struct CertificateWithKey
	{
		private readonly PrivateKeyInfo privateKey;
		private readonly byte[] rawData;
		private readonly byte[] thumbprint;

		public CertificateWithKey(X509Certificate2 certificate, PrivateKeyInfo privateKey)
		{
			this.privateKey = privateKey;
			this.rawData = certificate.GetRawCertData();
			this.thumbprint = fwfrn.ofjze(certificate);
		}

		public Certificate ToCertificate(CertificateStore secureContext)
		{
			return Certificate.tyrcu(this.rawData, this.privateKey, !secureContext.kyysq);
		}

		public X509Certificate2 ToX509Certificate2()
		{
			// Each call parses a fresh instance from the stored certificate bytes alone, so the
			// stored private key is not attached to it.
			return CertificateLoader.LoadCertificate(this.rawData);
		}

		public bool HasThumbprint(byte[] otherThumbprint)
		{
			return qvmfl.nhctx(otherThumbprint, this.thumbprint);
		}

		public bool HasRawData(byte[] rawData)
		{
			return qvmfl.nhctx(rawData, this.rawData);
		}

		public byte[] GetRawData()
		{
			// Returns the stored array itself, so a caller that changes it also changes what
			// HasRawData compares against.
			return this.rawData;
		}
	}
}
