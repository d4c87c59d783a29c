using System;
using IV = Rebex.Net.Tls13.IV;

namespace pririvia
{
	/// <summary>
	/// The protection of the records an endpoint receives, keyed with the client's or the server's traffic key.
	/// </summary>
	internal interface IReadIVSetter : jvepg, IDisposable
	{
		void glbro(IV p0);
	}
}
