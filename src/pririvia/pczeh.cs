namespace pririvia
{
	/// <summary>
	/// Builds the TLS 1.3 dataflow of one connection over a lower channel.
	/// </summary>
	internal interface pczeh : ytzxs
	{
		hjjsz jrnkj(ISocketChannel lowerLayerChannel, int bufferSize, Logger log, dwcfb channelSettings);
	}
}
