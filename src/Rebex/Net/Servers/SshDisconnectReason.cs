namespace Rebex.Net.Servers
{
	/// <summary>
	/// Which side sent the SSH disconnect message.
	/// </summary>
	internal enum SshDisconnectReason
	{
		/// <summary>
		/// The client disconnected.
		/// </summary>
		ClientToServer,
	}
}
