using System;
using System.Threading;
using System.Threading.Tasks;

namespace Rebex.Net.Servers
{
	/// <summary>
	/// Guards a section of code that only one caller at a time may run: entering waits
	/// asynchronously for the previous caller to leave, and disposing the returned object leaves.
	/// </summary>
	internal sealed class CleanupHelper : IDisposable
	{
		private readonly SemaphoreSlim m_semaphore = new SemaphoreSlim(1, 1);

		/// <summary>
		/// Enters the guarded section; dispose the result to leave it.
		/// </summary>
		public async Task<IDisposable> EnterSurroundedByCleanupAsync()
		{
			await m_semaphore.WaitAsync().ConfigureAwait(false);
			return new Exit(m_semaphore);
		}

		/// <summary>
		/// Releases the resources; the section can no longer be entered.
		/// </summary>
		public void Dispose()
		{
			m_semaphore.Dispose();
		}

		private sealed class Exit : IDisposable
		{
			private SemaphoreSlim m_semaphore;

			public Exit(SemaphoreSlim semaphore)
			{
				m_semaphore = semaphore;
			}

			public void Dispose()
			{
				// Leaves only once, however often it is disposed.
				SemaphoreSlim semaphore = Interlocked.Exchange(ref m_semaphore, null);
				if (semaphore != null)
					semaphore.Release();
			}
		}
	}
}
