using System.Net;
using System.Net.Sockets;

namespace pririvia
{
	/// <summary>
	/// Socket error codes and name resolution.
	/// </summary>
	internal static class arexg
	{
		/// <summary>
		/// Returns the error code of the exception as a Windows Sockets code on every platform.
		/// </summary>
		public static int ioueq(SocketException ex)
		{
			return (int)ex.SocketErrorCode;
		}

		/// <summary>
		/// Returns the message of the exception.
		/// </summary>
		public static string emrva(SocketException ex)
		{
			return ex.Message;
		}

		/// <summary>
		/// Returns the end point when the host is a literal address; otherwise null.
		/// </summary>
		public static IPEndPoint nluhw(string host, int port)
		{
			IPAddress address;
			if (!IPAddress.TryParse(host, out address))
				return null;
			return new IPEndPoint(address, port);
		}

		/// <summary>
		/// Looks the host name up.
		/// </summary>
		public static IPHostEntry dwymh(string host)
		{
			return Dns.GetHostEntry(host);
		}
	}
}
