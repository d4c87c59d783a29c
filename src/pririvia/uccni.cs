namespace pririvia
{
	/// <summary>
	/// The first argument of the session-ticket factory dwtin.nbztm; no member of it is called in this tree.
	/// </summary>
	internal interface uccni
	{
	}
}
