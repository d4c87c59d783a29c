using System;
using System.Collections.Generic;

namespace pririvia
{
	/// <summary>
	/// A handshake message that ends with a block of extensions, which it exposes as its own.
	/// </summary>
	internal abstract class ExtensionsHandshakeMessage : Tls13HandshakeMessage, rkqxa
	{
		private readonly rkqxa extensions;

		protected ExtensionsHandshakeMessage(rkqxa extensions)
		{
			this.extensions = extensions ?? TlsExtensionCollection.Empty;
		}

		protected ExtensionsHandshakeMessage(rkqxa extensions, ArraySlice<byte> encoded) : base(encoded)
		{
			this.extensions = extensions ?? TlsExtensionCollection.Empty;
		}

		public IEnumerable<TlsExtension> vgore
		{
			get { return this.extensions.vgore; }
		}

		public Optional<TlsExtension> tluit
		{
			get { return this.extensions.tluit; }
		}

		public int lpjvc
		{
			get { return this.extensions.lpjvc; }
		}

		public Optional<TlsExtension> wxrpn(ExtensionType type)
		{
			return this.extensions.wxrpn(type);
		}

		public int aiybo()
		{
			return this.extensions.aiybo();
		}

		public bool fejid(ExtensionType type)
		{
			return this.extensions.fejid(type);
		}

		public void fnkeq(TlsExtension extension)
		{
			this.extensions.fnkeq(extension);
		}

		public void qofdu()
		{
			this.extensions.qofdu();
		}

		/// <summary>
		/// The length of the extensions block, its two-byte length included.
		/// </summary>
		protected int ExtensionsLength
		{
			get { return 2 + this.extensions.aiybo(); }
		}

		protected override void hhkra(bool disposing)
		{
			if (disposing)
			{
				this.extensions.Dispose();
			}
		}
	}
}
