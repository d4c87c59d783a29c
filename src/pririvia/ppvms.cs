using System;

namespace pririvia
{
	internal interface ppvms : IDisposable
	{
		int affdt(ArraySlice<byte> p0, ArraySlice<byte> p1, ArraySlice<byte> p2, ArraySlice<byte> p3, ArraySlice<byte> p4);
	}
}
