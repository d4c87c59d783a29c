/*
 * Holds two optional certificate chains, one chosen and one captured. The constructor sets them
 * once through private setters, and callers read them through the getters.
 */
using Rebex.Security.Certificates;

namespace Rebex.Net.Tls13
{
    internal class CertificateChoiceResult
    {
        private pririvia.Optional<CertificateChain> certificateChain;
        private pririvia.Optional<CertificateChain> capturedCertificates;

        public CertificateChoiceResult(pririvia.Optional<CertificateChain> certificateChain, pririvia.Optional<CertificateChain> capturedCertificates)
        {
            this.CertificateChain = certificateChain;
            this.CapturedCertificates = capturedCertificates;
        }

        public pririvia.Optional<CertificateChain> CertificateChain
        {
            get { return this.certificateChain; }
            private set { this.certificateChain = value; }
        }

        public pririvia.Optional<CertificateChain> CapturedCertificates
        {
            get { return this.capturedCertificates; }
            private set { this.capturedCertificates = value; }
        }

        /// <summary>
        /// Returns the single instance that every caller shares. Both of its chains are None, and
        /// the private setters keep callers from changing it.
        /// </summary>
        public static CertificateChoiceResult DefaultEmpty
        {
            get { return defaultEmpty; }
        }

        private static readonly CertificateChoiceResult defaultEmpty =
            new CertificateChoiceResult(pririvia.Optional<CertificateChain>.None, pririvia.Optional<CertificateChain>.None);
    }
}
