namespace pririvia
{
	/// <summary>
	/// A function of one argument.
	/// </summary>
	internal delegate TResult shihk<in T, out TResult>(T arg);
}
