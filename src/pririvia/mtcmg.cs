namespace pririvia
{
	/// <summary>
	/// The information about a file-system item that a file-system provider reads and sets.
	/// </summary>
	internal interface mtcmg
	{
	}
}
