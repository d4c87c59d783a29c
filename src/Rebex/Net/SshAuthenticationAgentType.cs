namespace Rebex.Net
{
	/// <summary>
	/// The kind of SSH authentication agent to talk to.
	/// </summary>
	public enum SshAuthenticationAgentType
	{
		OpenSsh = 0,
		Pageant = 1
	}
}
