namespace Rebex.Net
{
	/// <summary>
	/// Settings of the requests an <see cref="HttpRequestCreator"/> makes, including the TLS
	/// settings of its https connections.
	/// </summary>
	public class HttpSettings : SslSettings
	{
		/// <summary>
		/// Gets or sets whether connections use 4 MiB send and receive buffers instead of the system defaults.
		/// </summary>
		public bool UseLargeBuffers { get; set; }

		/// <summary>
		/// Gets or sets the TLS session offered to https servers that no connection of the creator has
		/// a session for yet.
		/// </summary>
		public TlsSession SslSession { get; set; }

		internal override ClientCertificateDataProvider GetClientCertificateDataProvider()
		{
			return null;
		}
	}
}
