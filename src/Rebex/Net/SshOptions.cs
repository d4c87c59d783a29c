using System;

namespace Rebex.Net
{
	/// <summary>
	/// Option flags of SSH sessions.
	/// </summary>
	[Flags]
	public enum SshOptions
	{
	}
}
