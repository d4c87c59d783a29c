using System.Net;
using System.Net.Sockets;

namespace pririvia
{
	/// <summary>
	/// Binding of local sockets.
	/// </summary>
	internal static class liiqv
	{
		/// <summary>
		/// Binds the socket to the address on a port the system chooses.
		/// </summary>
		public static void rvouh(Socket socket, IPAddress address)
		{
			socket.Bind(new IPEndPoint(address, 0));
		}
	}
}
