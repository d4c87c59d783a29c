namespace Rebex.Net
{
	/// <summary>
	/// Specifies the TLS/SSL mode of a socket.
	/// </summary>
	public enum SslMode
	{
		/// <summary>
		/// TLS/SSL client mode.
		/// </summary>
		Client = 0
	}
}
