namespace Rebex.Net
{
	/// <summary>
	/// What shuts a tunnel down.
	/// </summary>
	internal enum CloseType
	{
		/// <summary>
		/// Sending to the socket failed or the channel reached its end.
		/// </summary>
		Error,

		/// <summary>
		/// The socket reached its end.
		/// </summary>
		Shutdown,

		/// <summary>
		/// The tunnel was stopped.
		/// </summary>
		Stop,

		/// <summary>
		/// Taking channel data failed.
		/// </summary>
		Abort
	}
}
