namespace pririvia
{
	/// <summary>
	/// A value-less marker value; TaskHelper.GetDefault hands out its default.
	/// </summary>
	internal struct izbui
	{
	}
}
