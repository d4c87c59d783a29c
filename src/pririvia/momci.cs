using System;

namespace pririvia
{
	internal interface momci : IDisposable
	{
		BigEndianDataReader eavur(ArraySlice<byte> p0);
	}
}
