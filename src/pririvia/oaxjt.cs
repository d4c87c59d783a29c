namespace pririvia
{
	/// <summary>
	/// State of a <see cref="fvomo"/> after it produced output.
	/// </summary>
	internal enum oaxjt
	{
		/// <summary>
		/// All input has been turned into output that the caller took; more input is needed.
		/// </summary>
		zzusm = 0,

		/// <summary>
		/// The output space was filled; more output is waiting.
		/// </summary>
		kcwrn = 1,
	}
}
