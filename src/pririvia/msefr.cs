using System;
using System.Collections.Generic;
using Rebex.Security.Certificates;

namespace pririvia
{
	/// <summary>
	/// Turns a certificate chain into the entries a Certificate message sends, as the chain mode asks:
	/// the leaf alone, the chain without its self-signed root, or the chain as supplied.
	/// </summary>
	internal sealed class msefr : IDisposable
	{
		public ArraySlice<CertificateEntry> ctgxh(CertificateChain chain, nsrvw mode)
		{
			List<CertificateEntry> entries = new List<CertificateEntry>();
			for (int i = 0; i < chain.Count; i++)
			{
				Certificate certificate = chain[i];
				if (i > 0 && (mode == nsrvw.LeafOnly || (mode == nsrvw.WithoutRoot && certificate.IsSelfSigned)))
					break;
				entries.Add(new CertificateEntry(vqcoy.nhses, ArraySlice<byte>.Empty, certificate.GetRawCertData(), null));
			}
			return entries.ToArray();
		}

		public void Dispose()
		{
		}
	}
}
