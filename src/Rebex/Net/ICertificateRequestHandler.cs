namespace Rebex.Net
{
	/// <summary>
	/// Chooses the client certificate when a server asks for one.
	/// </summary>
	public interface ICertificateRequestHandler
	{
	}
}
