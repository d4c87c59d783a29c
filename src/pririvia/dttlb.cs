namespace pririvia
{
	/// <summary>
	/// Marks a communication channel.
	/// </summary>
	internal interface dttlb
	{
	}
}
