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

		/// <summary>
		/// Throws the exception again, keeping its original stack trace.
		/// </summary>
		public static void bbxfd(Exception error)
		{
			System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
		}
	}
}
