using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using System.Collections.Generic;

namespace pririvia
{
	/// <summary>
	/// Stores shared stuff through the key shares.
	/// </summary>
	internal class outhh
	{
		private readonly System.Collections.Generic.IDictionary<ihvgf, icdfv> _keysByNamedGroup;

		public outhh()
		{
			_keysByNamedGroup = new Dictionary<ihvgf, icdfv>();
		}

		public System.Collections.Generic.IEnumerable<icdfv> eyoqm
		{
			get
			{
				xzoco();
				return _keysByNamedGroup.Values;
			}
		}

		public void xjijv(icdfv keysForNamedGroup)
		{
			xzoco();
			if (keysForNamedGroup == null)
			{
				throw new System.ArgumentNullException(nameof(keysForNamedGroup));
			}
			_keysByNamedGroup.Add(keysForNamedGroup.qguky, keysForNamedGroup);
		}

		public icdfv okext(ihvgf namedGroup)
		{
			xzoco();
			_keysByNamedGroup.TryGetValue(namedGroup, out icdfv noGroup);

			return noGroup;
		}

		public bool aupnu(ihvgf namedGroup)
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
				ThrowHelper.xfdoq(GetType());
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
