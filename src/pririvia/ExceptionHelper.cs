using System;
using System.Runtime.ExceptionServices;

namespace pririvia
{
	/// <summary>
	/// Builds and rethrows exceptions.
	/// </summary>
	internal static class ExceptionHelper
	{
		/// <summary>
		/// Creates the exception for an argument outside its allowed range.
		/// </summary>
		public static ArgumentOutOfRangeException InternalAddArgumentOutOfRangeExceptionWithMessageAndParamName(string paramName, object actualValue, string message)
		{
			return new ArgumentOutOfRangeException(paramName, actualValue, message);
		}

		/// <summary>
		/// Throws the exception again, keeping the stack trace it was first thrown with.
		/// </summary>
		public static void Rethrow(Exception exception)
		{
			ExceptionDispatchInfo.Capture(exception).Throw();
		}
	}
}
