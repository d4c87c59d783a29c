using System;
using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// The producer side of a task: the task completes when a result, an exception or a
	/// cancellation is set. Continuations of the task run asynchronously, never inside the
	/// call that completes it.
	/// </summary>
	internal class TaskSource<T>
	{
		private readonly TaskCompletionSource<T> source;

		public TaskSource()
		{
			this.source = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
		}

		/// <summary>
		/// Gets the task this source completes.
		/// </summary>
		public Task<T> Task
		{
			get { return this.source.Task; }
		}

		/// <summary>
		/// Completes the task with the result; returns false if it has already completed.
		/// </summary>
		public bool TrySetResult(T result)
		{
			return this.source.TrySetResult(result);
		}

		/// <summary>
		/// Completes the task with the result unless it has already completed.
		/// </summary>
		public void imgfp(T result)
		{
			this.source.TrySetResult(result);
		}

		/// <summary>
		/// Faults the task with the exception; returns false if it has already completed.
		/// </summary>
		public bool TrySetException(Exception exception)
		{
			return this.source.TrySetException(exception);
		}

		/// <summary>
		/// Cancels the task; returns false if it has already completed.
		/// </summary>
		public bool TrySetCanceled()
		{
			return this.source.TrySetCanceled();
		}
	}
}
