namespace pririvia
{
	/// <summary>
	/// The responseStatus of an OCSP response (RFC 6960, 4.2.1).
	/// </summary>
	internal enum kfxpl
	{
		xqtmt = 0,
		Successful = 0,
		MalformedRequest = 1,
		InternalError = 2,
		TryLater = 3,
		SigRequired = 5,
		Unauthorized = 6
	}
}
