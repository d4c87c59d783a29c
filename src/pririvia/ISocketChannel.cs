namespace pririvia
{
	/// <summary>
	/// A duplex channel: the sending and the receiving half together.
	/// </summary>
	internal interface ISocketChannel : ervld, afufr
	{
	}
}
