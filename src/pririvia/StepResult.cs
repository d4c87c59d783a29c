using System;
using System.Collections.Generic;

namespace pririvia
{
	/// <summary>
	/// The outcome of one step of a processing chain: the state to carry to the next step, together
	/// with either one result or a sequence of results.
	/// </summary>
	internal struct StepResult<TState, TResult>
	{
		private readonly TState state;
		private readonly TResult result;
		private readonly IEnumerable<TResult> results;
		private readonly bool single;

		public StepResult(TState state, TResult result)
		{
			this.state = state;
			this.result = result;
			this.results = null;
			this.single = true;
		}

		public StepResult(TState state, IEnumerable<TResult> results)
		{
			if (results == null)
				throw new ArgumentNullException("results");
			this.state = state;
			this.result = default(TResult);
			this.results = results;
			this.single = false;
		}

		/// <summary>
		/// Gets the state for the next step.
		/// </summary>
		public TState uwdeu
		{
			get { return this.state; }
		}

		/// <summary>
		/// Gets whether the step gave one result.
		/// </summary>
		public bool hrcps
		{
			get { return this.single; }
		}

		/// <summary>
		/// Gets the one result; throws when the step gave a sequence.
		/// </summary>
		public TResult fezia
		{
			get
			{
				if (!this.single)
					throw new InvalidOperationException("The step gave a sequence of results.");
				return this.result;
			}
		}

		/// <summary>
		/// Gets all results: the one result, or the sequence.
		/// </summary>
		public IEnumerable<TResult> lihpl
		{
			get { return this.single ? new TResult[] { this.result } : this.results; }
		}
	}
}
