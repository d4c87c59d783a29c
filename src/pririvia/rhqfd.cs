using System.Net.Sockets;
using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// Task-based socket calls.
	/// </summary>
	internal static class rhqfd
	{
		/// <summary>
		/// Accepts the next connection.
		/// </summary>
		public static Task<Socket> hnirw(Socket socket)
		{
			return socket.AcceptAsync();
		}
	}
}
