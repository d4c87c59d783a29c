namespace Rebex.Net
{
	/// <summary>
	/// Creates sockets.
	/// </summary>
	public interface ISocketFactory
	{
		/// <summary>
		/// Creates a new unconnected socket.
		/// </summary>
		ISocket CreateSocket();
	}
}
