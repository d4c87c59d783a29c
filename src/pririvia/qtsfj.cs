namespace pririvia
{
	/// <summary>
	/// A forwarded connection waiting to be taken from its SshForwardingHandle.
	/// </summary>
	internal class qtsfj
	{
	}
}
