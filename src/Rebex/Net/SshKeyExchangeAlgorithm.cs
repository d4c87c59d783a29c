using System;

namespace Rebex.Net
{
	/// <summary>
	/// SSH key exchange algorithm families.
	/// </summary>
	[Flags]
	public enum SshKeyExchangeAlgorithm
	{
		None = 0,
		MLKem768 = 1,
		MLKem1024 = 2
	}
}
