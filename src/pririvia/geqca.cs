using System;
using System.Threading;
using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// An event that stays set until it is reset; waiters wait asynchronously.
	/// </summary>
	internal sealed class geqca : IDisposable
	{
		private readonly object syncRoot = new object();

		private TaskCompletionSource<bool> source;

		private bool disposed;

		public geqca(bool initialState)
		{
			this.source = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
			if (initialState)
				this.source.SetResult(true);
		}

		/// <summary>
		/// Sets the event and releases the waiters.
		/// </summary>
		public void spxtt()
		{
			lock (this.syncRoot)
			{
				this.source.TrySetResult(true);
			}
		}

		/// <summary>
		/// Resets the event.
		/// </summary>
		public void trizk()
		{
			lock (this.syncRoot)
			{
				if (this.source.Task.IsCompleted && !this.disposed)
					this.source = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
			}
		}

		/// <summary>
		/// Waits until the event is set.
		/// </summary>
		public Task rsswz(CancellationToken cancellationToken)
		{
			Task task;
			lock (this.syncRoot)
			{
				task = this.source.Task;
			}
			return task.WaitAsync(cancellationToken);
		}

		/// <summary>
		/// Releases the waiters for good.
		/// </summary>
		public void Dispose()
		{
			lock (this.syncRoot)
			{
				this.disposed = true;
				this.source.TrySetResult(true);
			}
		}
	}
}
