using System;

namespace pririvia
{
	/// <summary>
	/// A source of random numbers.
	/// </summary>
	internal interface nfahe : IDisposable
	{
		uint suigs(uint p0);
	}
}
