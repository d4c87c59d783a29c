using System.Threading.Tasks;
using pririvia;

namespace Rebex.Net
{
	/// <summary>
	/// The socket end of a tunnel as its SSH channel sees it: the channel hands it the data and the
	/// end of file it receives from the peer.
	/// </summary>
	internal interface ITunnelConnection
	{
		/// <summary>
		/// Gets the name of the channel the tunnel runs over.
		/// </summary>
		string ChannelName { get; }

		/// <summary>
		/// Gets how much more channel data the tunnel can take before it has passed what it holds on.
		/// </summary>
		int TunnelDataBufferSize { get; }

		/// <summary>
		/// Takes data received via the channel; the tunnel owns the pooled array from then on.
		/// </summary>
		Task ProcessAsync(ArraySlice<byte> data);

		/// <summary>
		/// Takes the end of file received via the channel.
		/// </summary>
		Task ReceiveChannelEndOfFileAsync();

		/// <summary>
		/// Takes a channel request that the channel did not parse.
		/// </summary>
		void ReceiveUnparsedReceiveWindowAdjust(string requestName, int wantReply, int wasParsed);
	}
}
