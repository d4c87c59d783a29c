namespace pririvia
{
	/// <summary>
	/// The request a <see cref="PendingResponse"/> tracks.
	/// </summary>
	internal interface zanoe
	{
	}
}
