/*
 * Exposes the local and remote endpoints of the socket given to the constructor, reading both from
 * it on every property access.
 */
using System.Net;

namespace Rebex.Net
{
	/// <summary>
	/// Represents an information about a socket.
	/// </summary>
	public class SocketInformation
	{
		/// <summary>
		/// Assigned once by the constructor; a null socket is stored as given.
		/// </summary>
		private readonly ISocket _nativeSocket;

		/// <summary>
		/// The local endpoint
		/// </summary>
		public EndPoint LocalEndPoint
		{
			get { return _nativeSocket.LocalEndPoint; }
		}

		/// <summary>
		/// The remote endpoint
		/// </summary>
		public EndPoint RemoteEndPoint
		{
			get { return _nativeSocket.RemoteEndPoint; }
		}

		/// <summary>
		/// Creates an instance of this class.
		/// </summary>
		public SocketInformation(ISocket socket)
		{
			_nativeSocket = socket;
		}
	}
}
