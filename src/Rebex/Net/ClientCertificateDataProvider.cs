namespace Rebex.Net
{
	/// <summary>
	/// Supplies the client certificate data of a TLS session.
	/// </summary>
	internal abstract class ClientCertificateDataProvider
	{
	}
}
