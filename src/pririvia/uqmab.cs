namespace pririvia
{
	/// <summary>
	/// Kind of signature a signing context is made for.
	/// </summary>
	internal enum uqmab
	{
		ioloy = 0,

		/// <summary>
		/// Post-quantum (ML-DSA) signature; <see cref="juwta.kdeqa"/> marks it with 32.
		/// </summary>
		kmovr = 1,
	}
}
