namespace Rebex.Security.Certificates
{
	/// <summary>
	/// Identifies the certificate of a signer.
	/// </summary>
	public class SubjectIdentifier
	{
	}
}
