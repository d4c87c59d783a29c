namespace pririvia
{
	/// <summary>
	/// The protocol versions the peer may use, which the message readers of one connection share.
	/// </summary>
	internal class onidu
	{
	}
}
