namespace Rebex.Net
{
	/// <summary>
	/// Specifies the polling mode of a socket.
	/// </summary>
	public enum SocketSelectMode
	{
		/// <summary>
		/// Read status mode.
		/// </summary>
		SelectRead = 0
	}
}
