/*
 * Serializes async operations without blocking a thread. Each caller swaps its own pending task
 * into `task` and awaits the task it replaced, which forms a first-come queue. It releases the
 * next caller in `finally` by completing its entry. `Dispose` cancels the token, so every later or
 * still-queued acquisition throws OperationCanceledException.
 */
using System;
using System.Threading.Tasks;
using System.Threading;

namespace pririvia
{
	class flmlx : IDisposable
	{
		Task task = TaskHelper.CompletedTask;
		readonly CancellationTokenSource cts = new CancellationTokenSource();

		private
		async Task<TaskCompletionSource<object>> AcquireAsync()
		{
			cts.Token.ThrowIfCancellationRequested();

			var tcs = new TaskCompletionSource<object>();
			var oldTask = Interlocked.Exchange(ref this.task, tcs.Task);

			try
			{
				// A failed or canceled predecessor is ignored: the only requirement is that the
				// previous holder has finished.
				await TaskExtensions.ConfigureAwait(oldTask, false);
			}
			catch
			{
				// Ignore.
			}

			DisposeIfCanceled(tcs);
			return tcs;
		}

		private
		void DisposeIfCanceled(TaskCompletionSource<object> tcs)
		{
			// The entry is canceled before throwing, so the caller queued behind this one also
			// wakes, sees the cancellation, and cancels in turn.
			if (cts.IsCancellationRequested)
			{
				// Object disposed.
				tcs.SetCanceled();
				cts.Token.ThrowIfCancellationRequested();
			}
		}

		public
		async Task zpjvk(Func<Task> operation, Action<Task> done = null)
		{
			var entry = await TaskExtensions.ConfigureAwait(this.AcquireAsync(), false);
			try
			{
				var task = operation();
				await TaskExtensions.ConfigureAwait(task, false);

				done?.Invoke(task);
			}
			finally
			{
				entry.SetResult(null);
			}
		}

		public
		async Task<T> wnryc<T>(Func<Task<T>> operation, Action<Task<T>> done = null)
		{
			var entry = await TaskExtensions.ConfigureAwait(this.AcquireAsync(), false);

			try
			{
				var task = operation();
				await TaskExtensions.ConfigureAwait(task, false);

				// `done` runs only when the operation succeeded, because a faulted task makes the
				// await above throw.
				done?.Invoke(task);

				return task.Result;
			}
			finally
			{
				entry.SetResult(null);
			}
		}

		public void Dispose()
		{
			cts.Cancel();
		}
	}
}
