using System;

namespace pririvia
{
	internal interface momci : IDisposable
	{
		zzbec eavur(tzply<byte> p0);
	}
}
