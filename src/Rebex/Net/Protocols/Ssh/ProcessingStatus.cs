namespace Rebex.Net.Protocols.Ssh
{
	/// <summary>
	/// What is left of a channel once a packet for it has been processed.
	/// </summary>
	internal enum ProcessingStatus
	{
		/// <summary>
		/// The channel goes on.
		/// </summary>
		Processed,

		/// <summary>
		/// The channel is done and its owner removes it.
		/// </summary>
		Disposable
	}
}
