namespace pririvia
{
	/// <summary>
	/// A random-access file; <see cref="fpdhs"/> adds its asynchronous reads and writes.
	/// </summary>
	internal interface agynz
	{
	}
}
