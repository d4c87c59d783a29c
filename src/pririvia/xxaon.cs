using System.Collections.Generic;
using Rebex.Net.Internal;

namespace pririvia
{
	/// <summary>
	/// Credentials that a server accepted, by protection space: host, port, TLS or not, the
	/// authentication scheme and the realm. Entries expire like the other HTTP session data.
	/// </summary>
	internal class xxaon
	{
		private const int EntryTimeout = 900 * 1000;

		private readonly TimeoutDictionary<string, KeyValuePair<string, string>?> entries = new TimeoutDictionary<string, KeyValuePair<string, string>?>(EntryTimeout);

		private static string GetKey(string host, int port, bool secure, string scheme, string realm)
		{
			// Host and scheme names ignore case; realms do not.
			return StringUtil.Format("{0}://{1}:{2} {3} {4}", secure ? "https" : "http", host.ToLowerInvariant(), port, scheme.ToLowerInvariant(), realm);
		}

		/// <summary>
		/// Stores the credentials accepted for the protection space.
		/// </summary>
		public void psnzv(string host, int port, bool secure, string scheme, string realm, string userName, string password)
		{
			this.entries.Add(GetKey(host, port, secure, scheme, realm), new KeyValuePair<string, string>(userName, password));
		}

		/// <summary>
		/// Looks up the credentials stored for the protection space.
		/// </summary>
		public bool bpvuw(string host, int port, bool secure, string scheme, string realm, out string userName, out string password)
		{
			KeyValuePair<string, string>? entry = this.entries.CheckAndGet(GetKey(host, port, secure, scheme, realm));
			userName = entry == null ? null : entry.Value.Key;
			password = entry == null ? null : entry.Value.Value;
			return entry != null;
		}
	}
}
