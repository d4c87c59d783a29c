using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// Wrappers that call delegates safely or remember their results.
	/// </summary>
	internal static class rnjtp
	{
		/// <summary>
		/// Runs the action and ignores any exception it throws.
		/// </summary>
		public static void tffhl(Action action)
		{
			try
			{
				action();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Calls the function; an exception it throws comes back as a faulted task.
		/// </summary>
		public static Task wqtrg(Func<Task> function)
		{
			try
			{
				return function();
			}
			catch (Exception ex)
			{
				return Task.FromException(ex);
			}
		}

		/// <summary>
		/// Calls the function; an exception it throws comes back as a faulted task.
		/// </summary>
		public static Task<T> ctstc<T>(Func<Task<T>> function)
		{
			try
			{
				return function();
			}
			catch (Exception ex)
			{
				return Task.FromException<T>(ex);
			}
		}

		/// <summary>
		/// Wraps a handler so that an exception it throws comes back as a faulted task.
		/// </summary>
		public static Func<T1, T2, Task> tiszk<T1, T2>(Func<T1, T2, Task> handler)
		{
			return (arg1, arg2) => wqtrg(() => handler(arg1, arg2));
		}

		/// <summary>
		/// Returns a function that computes each argument's result once and then returns it from a cache.
		/// </summary>
		public static Func<TArg, TResult> uzfpf<TResult, TArg>(Func<TArg, TResult> function)
		{
			var cache = new ConcurrentDictionary<TArg, TResult>();
			return arg => cache.GetOrAdd(arg, function);
		}
	}
}
