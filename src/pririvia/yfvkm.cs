namespace pririvia
{
	/// <summary>
	/// The algorithm that dwtin.nbztm and HttpLib's IKeyFactory make key material for; no member of it is called in this tree.
	/// </summary>
	internal interface yfvkm
	{
	}
}
