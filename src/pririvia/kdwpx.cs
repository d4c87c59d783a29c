using Rebex.Security.Certificates;

namespace pririvia
{
	internal sealed class kdwpx
	{
		private readonly string serverName;

		private readonly OneOrMany<string> applicationProtocols;

		private readonly bool validateCertificates;

		private ArraySlice<CertificateChain> offeredCertificates;

		private ArraySlice<CertificateChain> selectedCertificates;

		private string applicationProtocol;

		public kdwpx(string serverName, OneOrMany<string> applicationProtocols, ArraySlice<CertificateChain> certificates, bool validateCertificates)
		{
			this.serverName = serverName;
			this.applicationProtocols = applicationProtocols;
			this.offeredCertificates = certificates;
			this.validateCertificates = validateCertificates;
		}

		public string lnhkk
		{
			get
			{
				return this.serverName;
			}
		}

		public OneOrMany<string> nqiwc
		{
			get
			{
				return this.applicationProtocols;
			}
		}

		public bool wjkfd
		{
			get
			{
				return this.validateCertificates;
			}
		}

		public ArraySlice<CertificateChain> thzvt
		{
			get
			{
				return this.offeredCertificates;
			}
		}

		public ArraySlice<CertificateChain> quxhz
		{
			get
			{
				return this.selectedCertificates;
			}
			set
			{
				this.selectedCertificates = value;
			}
		}

		public string fhqpo
		{
			get
			{
				return this.applicationProtocol;
			}
			set
			{
				this.applicationProtocol = value;
			}
		}

		public void mafmu(ArraySlice<CertificateChain> certificates)
		{
			this.offeredCertificates = certificates;
		}
	}
}
