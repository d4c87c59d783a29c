using System;

namespace pririvia
{
	/// <summary>
	/// Reads native error codes carried by exceptions.
	/// </summary>
	internal static class ncnof
	{
		public static int hycty(Exception error)
		{
			return error.HResult;
		}
	}
}
