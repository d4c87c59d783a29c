namespace pririvia
{
	/// <summary>
	/// A state that <see cref="btrss"/> changes atomically.
	/// </summary>
	internal enum pzbdq
	{
	}
}
