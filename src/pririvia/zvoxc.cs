using System.Net.Sockets;

namespace pririvia
{
	/// <summary>
	/// A channel that can tell which socket it runs on.
	/// </summary>
	internal interface zvoxc : ISocketChannel
	{
		snefs<Rebex.Net.ISocket> qvbad { get; }

		snefs<Socket> opbnk { get; }
	}
}
