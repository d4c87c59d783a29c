using System;
using Rebex.Net.Tls13;

namespace pririvia
{
	/// <summary>
	/// Makes the protection of received records keyed with the server's traffic key.
	/// </summary>
	internal interface tsgbu : ctfry, IDisposable
	{
		IReadIVSetter dwxqq(StandardCipherSuite p0, tkpic p1);
	}
}
