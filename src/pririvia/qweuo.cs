namespace pririvia
{
	/// <summary>
	/// The kind of a CNG elliptic-curve key, which picks the magic of its key blobs; none for the
	/// other keys.
	/// </summary>
	internal enum qweuo
	{
		None = 0,
		prwgi = 1,
		kzfgw = 2
	}
}
