namespace pririvia
{
	/// <summary>
	/// aahtt takes whatever content type is found; gmqkt and ontzo each expect one kind of content.
	/// </summary>
	internal enum ndgmz
	{
		aahtt,
		gmqkt,
		ontzo
	}
}
