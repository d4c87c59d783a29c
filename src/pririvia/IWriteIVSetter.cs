using System;

namespace pririvia
{
	/// <summary>
	/// The protection of the records an endpoint sends, keyed with the client's or the server's traffic key.
	/// </summary>
	internal interface IWriteIVSetter : isycf, bchqb, IDisposable
	{
	}
}
