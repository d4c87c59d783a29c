using Rebex.Security.Certificates;

namespace Rebex.Net.Tls13
{
    internal class CertificateChoiceResult
    {
        private Option<CertificateChain> certificateChain;
        private Option<CertificateChain> capturedCertificates;

        public CertificateChoiceResult(Option<CertificateChain> certificateChain, Option<CertificateChain> capturedCertificates)
        {
            this.CertificateChain = certificateChain;
            this.CapturedCertificates = capturedCertificates;
        }

        public Option<CertificateChain> CertificateChain
        {
            get { return this.certificateChain; }
            private set { this.certificateChain = value; }
        }

        public Option<CertificateChain> CapturedCertificates
        {
            get { return this.capturedCertificates; }
            private set { this.capturedCertificates = value; }
        }

        public static CertificateChoiceResult DefaultEmpty
        {
            get { return defaultEmpty; }
        }

        private static readonly CertificateChoiceResult defaultEmpty =
            new CertificateChoiceResult(Option<CertificateChain>.None, Option<CertificateChain>.None);
    }
}
