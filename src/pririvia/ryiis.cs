namespace pririvia
{
	/// <summary>
	/// The choice of a GeneralName, numbered by its context tag.
	/// </summary>
	internal enum ryiis
	{
		upflf = 6
	}
}
