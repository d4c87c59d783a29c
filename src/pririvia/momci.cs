using System;

namespace pririvia
{
	internal interface momci : IDisposable
	{
		BigEndianDataReader eavur(tzply<byte> p0);
	}
}
