namespace Rebex.Net
{
	/// <summary>
	/// A channel that runs on a socket it can hand out.
	/// </summary>
	internal interface ISocketContainer
	{
		/// <summary>
		/// Returns the socket when it is a <typeparamref name="T"/>, otherwise null.
		/// </summary>
		T GetSocket<T>() where T : class;
	}
}
