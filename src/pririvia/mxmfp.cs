namespace pririvia
{
	/// <summary>
	/// The choice of an OCSP CertStatus, numbered by its context tag.
	/// </summary>
	internal enum mxmfp
	{
		bpgqd = 0
	}
}
