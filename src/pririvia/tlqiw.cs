using System;
using System.Collections.Generic;

namespace pririvia
{
	/// <summary>
	/// Describes algorithm lists for the log when the two sides share no algorithm.
	/// </summary>
	internal static class tlqiw
	{
		/// <summary>
		/// Returns the locally supported algorithms the peer did not offer, as a log detail.
		/// </summary>
		public static string kuewm(string[] peerAlgorithms, string[] supportedAlgorithms, piwub role)
		{
			List<string> missing = new List<string>();
			foreach (string name in supportedAlgorithms)
			{
				if (Array.IndexOf(peerAlgorithms, name) < 0)
					missing.Add(name);
			}
			string peer = role == piwub.skjwq ? "client" : "server";
			return StringUtil.Format("Supported algorithms the {0} does not offer: {1}.", peer, string.Join(",", missing));
		}
	}
}
