using System;
using Rebex.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// One key share of a TLS 1.3 key exchange: agrees a secret with the other party's key share
	/// and extracts the handshake secret from it.
	/// </summary>
	internal interface xvrmk : IDisposable
	{
		ivwhy cymic(ArraySlice<byte> p0, KeyDerivationParameters p1, out ArraySlice<byte>? p2);
	}
}
