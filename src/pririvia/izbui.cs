namespace pririvia
{
	/// <summary>
	/// A value-less marker value; tykzg.GetDefault hands out its default.
	/// </summary>
	internal struct izbui
	{
	}
}
