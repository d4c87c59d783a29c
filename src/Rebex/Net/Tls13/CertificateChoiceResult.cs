using Rebex.Security.Certificates;

namespace Rebex.Net.Tls13
{
    internal class CertificateChoiceResult
    {
        private pririvia.snefs<CertificateChain> certificateChain;
        private pririvia.snefs<CertificateChain> capturedCertificates;

        public CertificateChoiceResult(pririvia.snefs<CertificateChain> certificateChain, pririvia.snefs<CertificateChain> capturedCertificates)
        {
            this.CertificateChain = certificateChain;
            this.CapturedCertificates = capturedCertificates;
        }

        public pririvia.snefs<CertificateChain> CertificateChain
        {
            get { return this.certificateChain; }
            private set { this.certificateChain = value; }
        }

        public pririvia.snefs<CertificateChain> CapturedCertificates
        {
            get { return this.capturedCertificates; }
            private set { this.capturedCertificates = value; }
        }

        public static CertificateChoiceResult DefaultEmpty
        {
            get { return defaultEmpty; }
        }

        private static readonly CertificateChoiceResult defaultEmpty =
            new CertificateChoiceResult(pririvia.snefs<CertificateChain>.None, pririvia.snefs<CertificateChain>.None);
    }
}
