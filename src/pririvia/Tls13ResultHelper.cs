using System;

namespace pririvia
{
	/// <summary>
	/// Chains steps that give a result or an error: each step runs on the value of the one before,
	/// and an error skips the steps after it.
	/// </summary>
	internal static class Tls13ResultHelper
	{
		/// <summary>
		/// A result that holds the value.
		/// </summary>
		public static Tls13Result<T> pnsdd<T>(T value)
		{
			return new Tls13Result<T>(value);
		}

		public static Tls13Result<TResult> hwpzu<T, TResult>(Tls13Result<T> result, shihk<T, Tls13Result<TResult>> next)
		{
			if (next == null)
			{
				throw new ArgumentNullException("next");
			}
			return result.IsError ? new Tls13Result<TResult>(result.Error) : next(result.Value);
		}

		public static Tls13Result<TResult> izgdt<T, T1, TResult>(Tls13Result<T> result, Func<T, T1, Tls13Result<TResult>> next, T1 arg1)
		{
			if (next == null)
			{
				throw new ArgumentNullException("next");
			}
			return result.IsError ? new Tls13Result<TResult>(result.Error) : next(result.Value, arg1);
		}

		public static Tls13Result<TResult> enaoq<T, T1, T2, T3, TResult>(Tls13Result<T> result, Func<T, T1, T2, T3, Tls13Result<TResult>> next, T1 arg1, T2 arg2, T3 arg3)
		{
			if (next == null)
			{
				throw new ArgumentNullException("next");
			}
			return result.IsError ? new Tls13Result<TResult>(result.Error) : next(result.Value, arg1, arg2, arg3);
		}

		/// <summary>
		/// A result that holds the error.
		/// </summary>
		public static Tls13Result<T> rsrod<T>(DataflowFailure error)
		{
			return new Tls13Result<T>(error);
		}

		public static Tls13Result<TResult> camxz<T, T1, TResult>(Tls13Result<T> result, Func<T, T1, TResult> next, T1 arg1)
		{
			if (next == null)
			{
				throw new ArgumentNullException("next");
			}
			return result.IsError ? new Tls13Result<TResult>(result.Error) : new Tls13Result<TResult>(next(result.Value, arg1));
		}

		public static Tls13Result<TResult> hawrx<T, T1, T2, TResult>(Tls13Result<T> result, Func<T, T1, T2, TResult> next, T1 arg1, T2 arg2)
		{
			if (next == null)
			{
				throw new ArgumentNullException("next");
			}
			return result.IsError ? new Tls13Result<TResult>(result.Error) : new Tls13Result<TResult>(next(result.Value, arg1, arg2));
		}

		/// <summary>
		/// Maps the value.
		/// </summary>
		public static Tls13Result<TResult> xrvzh<T, TResult>(Tls13Result<T> result, shihk<T, TResult> map)
		{
			if (map == null)
			{
				throw new ArgumentNullException("map");
			}
			return result.IsError ? new Tls13Result<TResult>(result.Error) : new Tls13Result<TResult>(map(result.Value));
		}

		/// <summary>
		/// Runs the next step on the value and combines both values.
		/// </summary>
		public static Tls13Result<TResult> mhmwv<T, T1, TResult>(Tls13Result<T> result, shihk<T, Tls13Result<T1>> next, Func<T, T1, TResult> combine)
		{
			if (next == null)
			{
				throw new ArgumentNullException("next");
			}
			if (combine == null)
			{
				throw new ArgumentNullException("combine");
			}
			if (result.IsError)
			{
				return new Tls13Result<TResult>(result.Error);
			}
			Tls13Result<T1> second = next(result.Value);
			return second.IsError ? new Tls13Result<TResult>(second.Error) : new Tls13Result<TResult>(combine(result.Value, second.Value));
		}
	}
}
