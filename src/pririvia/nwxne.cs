namespace pririvia
{
	/// <summary>
	/// The base of the interfaces (hdtfg) that run code under a caller's security context; no member of it is called in this tree.
	/// </summary>
	internal interface nwxne
	{
	}
}
