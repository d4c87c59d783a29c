namespace pririvia
{
	/// <summary>
	/// The sequence number of the next record written with the current keys.
	/// </summary>
	internal interface rnnbc
	{
		ulong pmcuv
		{
			get;
		}
	}
}
