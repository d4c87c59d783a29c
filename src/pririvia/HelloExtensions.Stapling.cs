using Rebex.Security.Certificates;

namespace pririvia
{
	internal static partial class HelloExtensions
	{
		public static void ApplyStapledResponse(CertificateChain serverCertificateChain, CertificateStatusMessage stapling)
		{
			if (stapling == null)
				return;

			if (stapling.OcspResponse == null || stapling.OcspResponse.grwmm != 0)
				throw new Rebex.Net.TlsException(TlsAlertDescription.sccah);

			serverCertificateChain[0].byiqj = stapling.OcspResponse;
		}
	}
}
