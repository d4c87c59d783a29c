using System;

namespace pririvia
{
	internal interface ppvms : IDisposable
	{
		int affdt(tzply<byte> p0, tzply<byte> p1, tzply<byte> p2, tzply<byte> p3, tzply<byte> p4);
	}
}
