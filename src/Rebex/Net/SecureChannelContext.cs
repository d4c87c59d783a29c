namespace Rebex.Net
{
	/// <summary>
	/// Marks a connection whose SSPI authentication (NTLM, Negotiate) is to be bound to its TLS
	/// channel (RFC 5929 tls-server-end-point); a connector without one does not bind.
	/// </summary>
	internal sealed class SecureChannelContext
	{
	}
}
