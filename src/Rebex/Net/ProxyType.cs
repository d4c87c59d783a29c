namespace Rebex.Net
{
	/// <summary>
	/// Specifies how a <see cref="Proxy"/> reaches the remote host.
	/// </summary>
	public enum ProxyType
	{
		/// <summary>
		/// No proxy: the connection goes straight to the remote host.
		/// </summary>
		None = 0,
	}
}
