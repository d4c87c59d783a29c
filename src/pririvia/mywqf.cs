using System.Collections.Generic;

namespace pririvia
{
	/// <summary>
	/// Creates <see cref="crlac{TState,TResult}"/> values.
	/// </summary>
	internal static class mywqf
	{
		public static crlac<TState, TResult> ynlfr<TResult, TState>(TState state, TResult result)
		{
			return new crlac<TState, TResult>(state, result);
		}

		public static crlac<TState, TResult> njsjz<TResult, TState>(TState state, IEnumerable<TResult> results)
		{
			return new crlac<TState, TResult>(state, results);
		}
	}
}
