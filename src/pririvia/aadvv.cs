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
		public static flzud<T> pnsdd<T>(T value)
		{
			return new flzud<T>(value);
		}

		public static flzud<TResult> hwpzu<T, TResult>(flzud<T> result, shihk<T, flzud<TResult>> next)
		{
			if (next == null)
			{
				throw new ArgumentNullException("next");
			}
			return result.xphpp ? new flzud<TResult>(result.dubsm) : next(result.swmhi);
		}

		public static flzud<TResult> izgdt<T, T1, TResult>(flzud<T> result, Func<T, T1, flzud<TResult>> next, T1 arg1)
		{
			if (next == null)
			{
				throw new ArgumentNullException("next");
			}
			return result.xphpp ? new flzud<TResult>(result.dubsm) : next(result.swmhi, arg1);
		}

		public static flzud<TResult> enaoq<T, T1, T2, T3, TResult>(flzud<T> result, Func<T, T1, T2, T3, flzud<TResult>> next, T1 arg1, T2 arg2, T3 arg3)
		{
			if (next == null)
			{
				throw new ArgumentNullException("next");
			}
			return result.xphpp ? new flzud<TResult>(result.dubsm) : next(result.swmhi, arg1, arg2, arg3);
		}

		/// <summary>
		/// A result that holds the error.
		/// </summary>
		public static flzud<T> rsrod<T>(DataflowFailure error)
		{
			return new flzud<T>(error);
		}

		public static flzud<TResult> camxz<T, T1, TResult>(flzud<T> result, Func<T, T1, TResult> next, T1 arg1)
		{
			if (next == null)
			{
				throw new ArgumentNullException("next");
			}
			return result.xphpp ? new flzud<TResult>(result.dubsm) : new flzud<TResult>(next(result.swmhi, arg1));
		}

		public static flzud<TResult> hawrx<T, T1, T2, TResult>(flzud<T> result, Func<T, T1, T2, TResult> next, T1 arg1, T2 arg2)
		{
			if (next == null)
			{
				throw new ArgumentNullException("next");
			}
			return result.xphpp ? new flzud<TResult>(result.dubsm) : new flzud<TResult>(next(result.swmhi, arg1, arg2));
		}

		/// <summary>
		/// Maps the value.
		/// </summary>
		public static flzud<TResult> xrvzh<T, TResult>(flzud<T> result, shihk<T, TResult> map)
		{
			if (map == null)
			{
				throw new ArgumentNullException("map");
			}
			return result.xphpp ? new flzud<TResult>(result.dubsm) : new flzud<TResult>(map(result.swmhi));
		}

		/// <summary>
		/// Runs the next step on the value and combines both values.
		/// </summary>
		public static flzud<TResult> mhmwv<T, T1, TResult>(flzud<T> result, shihk<T, flzud<T1>> next, Func<T, T1, TResult> combine)
		{
			if (next == null)
			{
				throw new ArgumentNullException("next");
			}
			if (combine == null)
			{
				throw new ArgumentNullException("combine");
			}
			if (result.xphpp)
			{
				return new flzud<TResult>(result.dubsm);
			}
			flzud<T1> second = next(result.swmhi);
			return second.xphpp ? new flzud<TResult>(second.dubsm) : new flzud<TResult>(combine(result.swmhi, second.swmhi));
		}
	}
}
