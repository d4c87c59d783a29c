/*
 * Decides whether a TLS peer certificate is accepted and remembers the last accepted one. The
 * check runs in order: a match with the cached certificate, the accept-all setting, an
 * owner-raised validation event, and finally a custom or configured verifier. Acceptance caches
 * the certificate, and a name mismatch against the placeholder name is reported as an unknown
 * server name.
 */
using Rebex.Net;
using Rebex.Security.Certificates;

namespace pririvia {
	internal class nlxlk : ICertificateVerifier {
		public Rebex.Net.TlsCertificateAcceptance Verify(TlsSocket socket, string commonName, Rebex.Security.Certificates.CertificateChain certificateChain) {
			// The hex text of the leaf certificate's raw data is the cache key compared against
			// codeVerified.
			var code = System.BitConverter.ToString(certificateChain.LeafCertificate.GetRawCertData());

			// accept a certificate that was already accepted
			if (codeVerified != null && codeVerified == code) {
				return Rebex.Net.TlsCertificateAcceptance.Accept;
			}

			// init values
			TlsCertificateAcceptance? acceptance = null;

			SslSettings settings = this.owner.nbbem;
			ValidationOptions options = settings.SslServerCertificateValidationOptions;

			if (commonName == null && socket.Entity == TlsConnectionEnd.Client) {
				// The placeholder lets a name mismatch later be told apart as UnknownServerName.
				commonName = "<unknown>";
			}

			// test
			if (settings.SslAcceptAllCertificates) {

				// ignore any error and accept
				acceptance = TlsCertificateAcceptance.Accept;

			}
			else if (this.owner.fvdss) {

				// custom settings
				var args = new ValidationEventArgs(socket, commonName, certificateChain, options);

				// call handler
				this.owner.gsuqm(args);

				// A handler that leaves Result unset yields null, so the verifier fallback below
				// still runs.
				acceptance = args.Acceptance;
			}

			if (!acceptance.HasValue) {
				ICertificateVerifier v = this.customVerifier ?? settings.SslServerCertificateVerifier;

				// The default verifier is bypassed in favour of a call that also takes validation
				// options and a key-usage policy.
				if (v == CertificateVerifier.Default) {
					var flags = settings.SslStrictKeyUsageValidation ? wcqxs.UpdatedPolicy : wcqxs.OldPolicy;
					acceptance = Rebex.Net.CertificateVerifier.frrte(socket, commonName, certificateChain, options, flags);
				}
				else {
					acceptance = v.Verify(socket, commonName, certificateChain);
				}
			}

			if (acceptance == TlsCertificateAcceptance.Accept) {
				codeVerified = code;
			}
			else if (acceptance == TlsCertificateAcceptance.CommonNameMismatch && commonName == "<unknown>")
			{
				acceptance = TlsCertificateAcceptance.UnknownServerName;
			}

			return acceptance.Value;
		}

		public nlxlk(ddtwg p0, ICertificateVerifier p1) {
			owner = p0;
			customVerifier = p1;
		}

		private readonly ddtwg owner;

		private readonly ICertificateVerifier customVerifier;

		/// <summary>
		/// Holds only the most recently accepted certificate, so accepting a different one replaces
		/// it.
		/// </summary>
		private string codeVerified;

		private class ValidationEventArgs : Rebex.Net.SslCertificateValidationEventArgs {
			public TlsCertificateAcceptance? Acceptance {
				get {
					return Result;
				}
			}

			public ValidationEventArgs(TlsSocket p0, string p1, Rebex.Security.Certificates.CertificateChain p2, Rebex.Security.Certificates.ValidationOptions p3) : base(p0, p1, p2)
			{
				Options = p3;
			}
		}
	}
}
