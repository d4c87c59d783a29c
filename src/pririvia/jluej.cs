namespace pririvia
{
	/// <summary>
	/// Whether a key algorithm is available: yes, no, or only where the platform's key
	/// derivation allows it (which the caller decides).
	/// </summary>
	internal enum jluej
	{
		xxohk = 0,
		ifqqo = 1,
		sxerr = 2
	}
}
