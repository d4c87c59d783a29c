using System;
using System.Net;

namespace Rebex.Net
{
	/// <summary>
	/// Extended socket interface with asynchronous connect and connection state.
	/// </summary>
	public interface ISocketExt
	{
		/// <summary>
		/// Gets the number of bytes available for reading.
		/// </summary>
		int Available { get; }

		/// <summary>
		/// Begins an asynchronous connect to the specified end point.
		/// </summary>
		IAsyncResult BeginConnect(EndPoint remoteEP, AsyncCallback callback, object state);

		/// <summary>
		/// Begins an asynchronous connect to the specified host and port.
		/// </summary>
		IAsyncResult BeginConnect(string serverName, int serverPort, AsyncCallback callback, object state);

		/// <summary>
		/// Ends a pending asynchronous connect.
		/// </summary>
		void EndConnect(IAsyncResult asyncResult);

		/// <summary>
		/// Gets the state of the connection.
		/// </summary>
		SocketState GetConnectionState();
	}
}
