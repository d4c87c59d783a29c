namespace pririvia
{
	/// <summary>
	/// How much of the input a <see cref="fvomo"/> must turn into output at once.
	/// </summary>
	internal enum zfahu
	{
		/// <summary>
		/// Nothing is forced out; output comes as the stream yields it.
		/// </summary>
		lytdx = 0,

		/// <summary>
		/// All input is flushed to a byte boundary, so the peer can decode it at once.
		/// </summary>
		rzjsm = 2,
	}
}
