/*
 * The built-in certificate verification. The peer's chain is built with X509Chain from the
 * platform's trusted roots, with the other certificates of the chain as extra certificates; the
 * problems found are gathered in a ValidationResult together with the server name check, and the
 * most serious one decides the acceptance.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using pririvia;
using Rebex.Security.Certificates;

namespace Rebex.Net
{
	/// <summary>
	/// Built-in certificate verifiers.
	/// </summary>
	public class CertificateVerifier : ICertificateVerifier
	{
		private const string ServerAuthenticationOid = "1.3.6.1.5.5.7.3.1";

		private const string ClientAuthenticationOid = "1.3.6.1.5.5.7.3.2";

		/// <summary>
		/// The verifier that validates the chain against the platform's trusted roots and checks
		/// the server name.
		/// </summary>
		public static readonly ICertificateVerifier Default = new CertificateVerifier();

		private CertificateVerifier()
		{
		}

		/// <summary>
		/// Verifies the chain with no validation options and without the key usage check.
		/// </summary>
		public TlsCertificateAcceptance Verify(TlsSocket socket, string commonName, CertificateChain certificateChain)
		{
			return frrte(socket, commonName, certificateChain, ValidationOptions.None, wcqxs.OldPolicy);
		}

		internal static TlsCertificateAcceptance frrte(TlsSocket socket, string commonName, CertificateChain certificateChain, ValidationOptions options, wcqxs flags)
		{
			if (certificateChain == null || certificateChain.LeafCertificate == null)
			{
				return TlsCertificateAcceptance.Bad;
			}
			Certificate leaf = certificateChain.LeafCertificate;
			ValidationResult result = new ValidationResult(ValidationStatus.Ok);
			X509ChainStatusFlags problems = X509ChainStatusFlags.NoError;
			using (X509Chain chain = new X509Chain())
			{
				for (int i = 1; i < certificateChain.Count; i++)
				{
					chain.ChainPolicy.ExtraStore.Add(certificateChain[i].llbkt());
				}
				if (flags == wcqxs.UpdatedPolicy)
				{
					// the peer of a client is a server, and the peer of a server is a client
					string usage = socket.Entity == TlsConnectionEnd.Client ? ServerAuthenticationOid : ClientAuthenticationOid;
					chain.ChainPolicy.ApplicationPolicy.Add(new Oid(usage));
				}
				// null means a tolerated platform failure: the status left by Build still counts
				if (X509Interop.TryBuildChain(chain, leaf) != true)
				{
					foreach (X509ChainStatus status in chain.ChainStatus)
					{
						problems |= status.Status;
					}
					result.Update(false, (long)problems);
				}
			}
			result.ValidateCommonName(leaf, commonName, options);

			if ((problems & X509ChainStatusFlags.NotTimeValid) != 0)
			{
				return TlsCertificateAcceptance.Expired;
			}
			if ((problems & X509ChainStatusFlags.Revoked) != 0)
			{
				return TlsCertificateAcceptance.Revoked;
			}
			if ((problems & (X509ChainStatusFlags.UntrustedRoot | X509ChainStatusFlags.PartialChain)) != 0)
			{
				return TlsCertificateAcceptance.UnknownAuthority;
			}
			if ((problems & (X509ChainStatusFlags.RevocationStatusUnknown | X509ChainStatusFlags.OfflineRevocation)) != 0)
			{
				return TlsCertificateAcceptance.RevocationCheckFailed;
			}
			if (problems != X509ChainStatusFlags.NoError)
			{
				return TlsCertificateAcceptance.Bad;
			}
			if ((result.Status & ValidationStatus.CnNotMatch) != 0)
			{
				return TlsCertificateAcceptance.CommonNameMismatch;
			}
			return TlsCertificateAcceptance.Accept;
		}

		/// <summary>
		/// The exception that explains why a certificate of the given side was not accepted.
		/// </summary>
		internal static Exception oniju(TlsCertificateAcceptance acceptance, string side, CertificateChain certificateChain, string serverName)
		{
			string subject = certificateChain != null && certificateChain.LeafCertificate != null
				? certificateChain.LeafCertificate.GetSubjectName()
				: string.Empty;
			if (acceptance == TlsCertificateAcceptance.CommonNameMismatch)
			{
				return new CertificateException(string.Format(CultureInfo.InvariantCulture, "The {0} certificate ('{1}') does not match the expected name '{2}'.", side, subject, serverName));
			}
			return new CertificateException(string.Format(CultureInfo.InvariantCulture, "The {0} certificate ('{1}') was not accepted: {2}.", side, subject, acceptance));
		}
	}
}
