namespace pririvia
{
	/// <summary>
	/// Builds the TLS 1.3 dataflow of one connection over a lower channel.
	/// </summary>
	internal interface pczeh : ytzxs
	{
		hjjsz jrnkj(njiub lowerLayerChannel, int bufferSize, volla log, dwcfb channelSettings);
	}
}
