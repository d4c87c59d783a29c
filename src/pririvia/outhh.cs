/*
 * Holds at most one server key pair per named group and lets callers add, look up, test and
 * enumerate them. sbfen disposes and removes every stored pair, and nvqyd does the same before
 * marking the store disposed, after which each member goes through the disposed check.
 */
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using System.Collections.Generic;

namespace pririvia
{
	/// <summary>
	/// Stores shared stuff through the key shares.
	/// </summary>
	internal class outhh
	{
		private readonly System.Collections.Generic.IDictionary<NamedGroup, PrivatePublicServerKeyPair> _keysByNamedGroup;

		public outhh()
		{
			_keysByNamedGroup = new Dictionary<NamedGroup, PrivatePublicServerKeyPair>();
		}

		public System.Collections.Generic.IEnumerable<PrivatePublicServerKeyPair> eyoqm
		{
			get
			{
				xzoco();
				return _keysByNamedGroup.Values;
			}
		}

		public void xjijv(PrivatePublicServerKeyPair keysForNamedGroup)
		{
			xzoco();
			if (keysForNamedGroup == null)
			{
				throw new System.ArgumentNullException(nameof(keysForNamedGroup));
			}
			// Dictionary.Add throws if a pair for the same named group is already stored, so each
			// group can be added only once.
			_keysByNamedGroup.Add(keysForNamedGroup.NamedGroup, keysForNamedGroup);
		}

		public PrivatePublicServerKeyPair okext(NamedGroup namedGroup)
		{
			xzoco();
			// When the group is absent, TryGetValue leaves the out value at null, which is what
			// the caller receives.
			_keysByNamedGroup.TryGetValue(namedGroup, out PrivatePublicServerKeyPair noGroup);

			return noGroup;
		}

		public bool aupnu(NamedGroup namedGroup)
		{
			xzoco();
			return _keysByNamedGroup.ContainsKey(namedGroup);
		}

		public void sbfen()
		{
			xzoco();
			foreach (var kvp in _keysByNamedGroup)
			{
				kvp.Value.Dispose();
			}
			_keysByNamedGroup.Clear();
		}

		public void nvqyd()
		{
			spxti(true);
			_disposed = true;
		}

		protected virtual void xzoco()
		{
			if (_disposed)
			{
				ThrowHelper.ThrowObjectDisposed(GetType());
			}
		}

		protected void spxti(bool disposing)
		{
			if (!disposing)
			{
				return;
			}
			sbfen();
		}

		private bool _disposed;
	}
}
