namespace pririvia
{
	/// <summary>
	/// The context of the request a <see cref="PendingResponse"/> tracks.
	/// </summary>
	internal interface tamli
	{
	}
}
