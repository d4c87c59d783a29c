using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Rebex.Net
{
	/// <summary>
	/// The prompts of one keyboard-interactive authentication request, in the server's order.
	/// </summary>
	[Serializable]
	public class SshAuthenticationRequestItemCollection : ReadOnlyCollection<SshAuthenticationRequestItem>
	{
		/// <summary>
		/// A prompt whose answer the server does not want echoed becomes a secret item.
		/// </summary>
		internal SshAuthenticationRequestItemCollection(string[] prompts, bool[] echo) : base(new List<SshAuthenticationRequestItem>())
		{
			for (int i = 0; i < prompts.Length; i++)
			{
				base.Items.Add(new SshAuthenticationRequestItem(prompts[i], !echo[i]));
			}
		}
	}
}
