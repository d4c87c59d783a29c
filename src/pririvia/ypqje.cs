namespace pririvia
{
	internal interface ypqje
	{
		void iayst(kdwpx info)
		{
			throw new System.NotSupportedException();
		}

		void iayst(CertificateRequestInfo info)
		{
			throw new System.NotSupportedException();
		}
	}
}
