using System;
using Rebex.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// The transcript hash of a TLS 1.3 handshake: the messages added so far and their hash.
	/// </summary>
	internal interface retps : IDisposable
	{
		void ezudj(ArraySlice<byte> p0);

		yamrj yhlkm { get; }

		retps ghdbv();

		yamrj oydnr { get; }

		HashingAlgorithmId dmcyi { get; }

		rzpls yzutt { get; }
	}
}
