using System;
using System.Diagnostics;

namespace pririvia
{
	/// <summary>
	/// Throws the common state exceptions and traces failures that are handled elsewhere.
	/// </summary>
	internal static class ThrowHelper
	{
		/// <summary>
		/// Throws the exception for use of a disposed object of the given type.
		/// </summary>
		public static void ThrowObjectDisposed(Type type)
		{
			throw new ObjectDisposedException(type.Name);
		}

		/// <summary>
		/// Throws the exception for use of an instance of T that was not initialized.
		/// </summary>
		public static void ThrowMisuseOfStruct<T>()
		{
			throw new InvalidOperationException(typeof(T).Name + " is not initialized.");
		}

		/// <summary>
		/// Writes a caught exception to the debug trace.
		/// </summary>
		[Conditional("DEBUG")]
		public static void urqrt(Exception exception)
		{
			Debug.WriteLine(exception);
		}

		/// <summary>
		/// Writes a message and a caught exception to the debug trace.
		/// </summary>
		[Conditional("DEBUG")]
		public static void ponpo(string message, Exception exception)
		{
			Debug.WriteLine(message + " " + exception);
		}
	}
}
