using System;
using System.Threading;
using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// A counting semaphore that is waited on asynchronously.
	/// </summary>
	internal sealed class plivf : IDisposable
	{
		private readonly SemaphoreSlim semaphore;

		public plivf(int initialCount, int maxCount)
		{
			this.semaphore = new SemaphoreSlim(initialCount, maxCount);
		}

		/// <summary>
		/// Waits until a count is available and takes it.
		/// </summary>
		public Task wwmft(CancellationToken cancellationToken)
		{
			return this.semaphore.WaitAsync(cancellationToken);
		}

		/// <summary>
		/// Gives back one count.
		/// </summary>
		public void znwwr()
		{
			this.semaphore.Release();
		}

		public void Dispose()
		{
			this.semaphore.Dispose();
		}
	}
}
