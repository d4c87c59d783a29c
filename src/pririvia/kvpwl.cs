namespace pririvia
{
	/// <summary>
	/// An entry that dwtin.zmbkm gives for each ticket it offers; no member of it is called in this tree.
	/// </summary>
	internal interface kvpwl
	{
	}
}
