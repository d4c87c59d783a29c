namespace pririvia
{
	/// <summary>
	/// How strictly a certificate's extended key usage is checked: UpdatedPolicy requires the usage
	/// of the peer's role (server or client authentication), OldPolicy does not check it.
	/// </summary>
	internal enum wcqxs
	{
		OldPolicy = 0,
		UpdatedPolicy = 1
	}
}
