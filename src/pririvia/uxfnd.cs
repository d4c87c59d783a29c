namespace pririvia
{
	/// <summary>
	/// The description of a file-system provider's volume.
	/// </summary>
	internal interface uxfnd
	{
	}
}
