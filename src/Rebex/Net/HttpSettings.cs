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

		internal override ClientCertificateDataProvider GetClientCertificateDataProvider()
		{
			return null;
		}
	}
}
