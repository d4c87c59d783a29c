using System.Net;
using System.Net.Sockets;

namespace Rebex.Net
{
	/// <summary>
	/// Common interface of the sockets used by the network session classes.
	/// </summary>
	public interface ISocket
	{
		/// <summary>
		/// Gets or sets the timeout of socket operations in milliseconds (-1 means infinite).
		/// </summary>
		int Timeout { get; set; }

		/// <summary>
		/// Gets a value indicating whether the socket is connected.
		/// </summary>
		bool Connected { get; }

		/// <summary>
		/// Gets the local end point.
		/// </summary>
		EndPoint LocalEndPoint { get; }

		/// <summary>
		/// Gets the remote end point.
		/// </summary>
		EndPoint RemoteEndPoint { get; }

		/// <summary>
		/// Connects to the specified end point.
		/// </summary>
		void Connect(EndPoint remoteEP);

		/// <summary>
		/// Connects to the specified host and port.
		/// </summary>
		void Connect(string serverName, int serverPort);

		/// <summary>
		/// Sends data.
		/// </summary>
		int Send(byte[] buffer, int offset, int size, SocketFlags socketFlags);

		/// <summary>
		/// Receives data.
		/// </summary>
		int Receive(byte[] buffer, int offset, int size, SocketFlags socketFlags);

		/// <summary>
		/// Determines the status of the socket.
		/// </summary>
		bool Poll(int microSeconds, SocketSelectMode mode);

		/// <summary>
		/// Disables sends and/or receives.
		/// </summary>
		void Shutdown(SocketShutdown how);

		/// <summary>
		/// Closes the socket.
		/// </summary>
		void Close();
	}
}
