using System;

namespace pririvia
{
	/// <summary>
	/// The exception thrown for a time zone name that is not known.
	/// </summary>
	internal class qcrpw : FormatException
	{
		public qcrpw(string message) : base(message)
		{
		}
	}
}
