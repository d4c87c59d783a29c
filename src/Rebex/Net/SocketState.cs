namespace Rebex.Net
{
	/// <summary>
	/// Specifies the state of a socket connection.
	/// </summary>
	public enum SocketState
	{
		/// <summary>
		/// The socket is not connected.
		/// </summary>
		NotConnected = 0,

		/// <summary>
		/// The socket is connected.
		/// </summary>
		Connected = 1
	}
}
