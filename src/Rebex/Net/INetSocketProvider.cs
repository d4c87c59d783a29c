using System.Net.Sockets;

namespace Rebex.Net
{
	/// <summary>
	/// A socket that runs on a <see cref="Socket"/> it can hand out.
	/// </summary>
	internal interface INetSocketProvider
	{
		/// <summary>
		/// Returns the underlying socket.
		/// </summary>
		Socket GetNetSocket();
	}
}
