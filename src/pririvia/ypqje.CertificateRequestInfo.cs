namespace pririvia
{
	internal partial interface ypqje
	{
		void iayst(CertificateRequestInfo info)
		{
			throw new System.NotSupportedException();
		}
	}
}
