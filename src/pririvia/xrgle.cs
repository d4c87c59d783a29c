using System;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// Runs the sessions of the connections a listener accepts.
	/// </summary>
	internal interface xrgle
	{
		/// <summary>
		/// Starts a session over an accepted socket.
		/// </summary>
		Task zfhye(Socket socket);

		/// <summary>
		/// Logs a message of the listener.
		/// </summary>
		void pezkn(Rebex.LogLevel level, string message, Exception exception);
	}
}
