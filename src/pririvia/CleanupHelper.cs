using System;
using System.Threading;
using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// An asynchronous lock: entering waits without blocking a thread until the previous holder
	/// leaves, and disposing the returned object leaves. Disposing the lock fails the waiting
	/// callers with vxuej and later callers with ObjectDisposedException.
	/// </summary>
	internal sealed class CleanupHelper : IDisposable
	{
		private readonly SemaphoreSlim semaphore = new SemaphoreSlim(1, 1);

		private readonly CancellationTokenSource disposal = new CancellationTokenSource();

		/// <summary>
		/// Enters the lock; dispose the result to leave it.
		/// </summary>
		public Task<IDisposable> EnterSurroundedByCleanupAsync()
		{
			return this.fnpoa(CancellationToken.None);
		}

		/// <summary>
		/// Enters the lock unless the token is cancelled first; dispose the result to leave it.
		/// </summary>
		public async Task<IDisposable> fnpoa(CancellationToken cancellationToken)
		{
			CancellationToken disposed = this.disposal.Token;
			if (disposed.IsCancellationRequested)
				throw new ObjectDisposedException(this.GetType().Name);

			using (CancellationTokenSource linked = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, disposed))
			{
				try
				{
					await this.semaphore.WaitAsync(linked.Token).ConfigureAwait(false);
				}
				catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested && disposed.IsCancellationRequested)
				{
					throw new vxuej();
				}
			}
			return new Exit(this.semaphore);
		}

		/// <summary>
		/// Disposes the lock: callers still waiting to enter fail with vxuej.
		/// </summary>
		public void Dispose()
		{
			this.disposal.Cancel();
		}

		private sealed class Exit : IDisposable
		{
			private SemaphoreSlim semaphore;

			public Exit(SemaphoreSlim semaphore)
			{
				this.semaphore = semaphore;
			}

			public void Dispose()
			{
				// Leaves only once, however often it is disposed.
				SemaphoreSlim owner = Interlocked.Exchange(ref this.semaphore, null);
				if (owner != null)
					owner.Release();
			}
		}
	}
}
