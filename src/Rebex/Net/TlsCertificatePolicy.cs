namespace Rebex.Net
{
	/// <summary>
	/// Specifies the TLS certificate policy.
	/// </summary>
	public enum TlsCertificatePolicy
	{
	}
}
