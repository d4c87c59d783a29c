using System.Net.Sockets;

namespace pririvia
{
	/// <summary>
	/// A channel that can tell which socket it runs on.
	/// </summary>
	internal interface zvoxc : ISocketChannel
	{
		Optional<Rebex.Net.ISocket> qvbad { get; }

		Optional<Socket> opbnk { get; }
	}
}
