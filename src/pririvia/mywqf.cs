using System.Collections.Generic;

namespace pririvia
{
	/// <summary>
	/// Creates <see cref="StepResult{TState,TResult}"/> values.
	/// </summary>
	internal static class mywqf
	{
		public static StepResult<TState, TResult> ynlfr<TResult, TState>(TState state, TResult result)
		{
			return new StepResult<TState, TResult>(state, result);
		}

		public static StepResult<TState, TResult> njsjz<TResult, TState>(TState state, IEnumerable<TResult> results)
		{
			return new StepResult<TState, TResult>(state, results);
		}
	}
}
