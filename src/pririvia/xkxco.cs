using System.Net;
using System.Net.Sockets;

namespace pririvia
{
	/// <summary>
	/// Socket helpers of the listener.
	/// </summary>
	internal static class xkxco
	{
		/// <summary>
		/// Creates a TCP socket for the end point, bound to it when <paramref name="bind"/> is set.
		/// </summary>
		public static Socket fdkjs(EndPoint endPoint, bool bind)
		{
			Socket socket = new Socket(endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
			if (bind)
			{
				try
				{
					socket.Bind(endPoint);
				}
				catch
				{
					socket.Close();
					throw;
				}
			}
			return socket;
		}
	}
}
