using System;
using System.Collections.Generic;

namespace pririvia
{
	/// <summary>
	/// Holds the extensions of a handshake message or a certificate entry, in the order they are
	/// written.
	/// </summary>
	internal interface rkqxa : IDisposable
	{
		/// <summary>
		/// The extensions in order.
		/// </summary>
		IEnumerable<TlsExtension> vgore { get; }

		/// <summary>
		/// The last extension, if any.
		/// </summary>
		Optional<TlsExtension> tluit { get; }

		/// <summary>
		/// The number of extensions.
		/// </summary>
		int lpjvc { get; }

		/// <summary>
		/// The extension of the given type, if present.
		/// </summary>
		Optional<TlsExtension> wxrpn(ExtensionType type);

		/// <summary>
		/// The encoded length of all extensions, without the two-byte length of the block.
		/// </summary>
		int aiybo();

		/// <summary>
		/// Whether an extension of the given type is present.
		/// </summary>
		bool fejid(ExtensionType type);

		/// <summary>
		/// Replaces the extension of the same type.
		/// </summary>
		void fnkeq(TlsExtension extension);

		/// <summary>
		/// Drops the cached encoded length.
		/// </summary>
		void qofdu();
	}
}
