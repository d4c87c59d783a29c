using System;

namespace pririvia
{
	/// <summary>
	/// A distinguished name in text form that is not correct.
	/// </summary>
	internal class bnsba : FormatException
	{
		public bnsba(string message)
			: base(message)
		{
		}
	}
}
