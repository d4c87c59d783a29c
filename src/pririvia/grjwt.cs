using System;
using System.Threading;
using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// Keeps the state of a channel of type T: closed, shut down for sending, and which
	/// receive and send operations run. Refuses operations the state does not allow.
	/// </summary>
	internal sealed class grjwt<T>
	{
		private int disposed;
		private int shutdown;
		private int receiving;
		private int sending;

		/// <summary>
		/// Throws when the channel is closed.
		/// </summary>
		public void arcfy()
		{
			if (Volatile.Read(ref this.disposed) != 0)
				throw new ObjectDisposedException(typeof(T).Name);
		}

		/// <summary>
		/// Throws when the channel is shut down for sending.
		/// </summary>
		public void rbsdk()
		{
			if (Volatile.Read(ref this.shutdown) != 0)
				throw new InvalidOperationException("The channel was shut down for sending.");
		}

		/// <summary>
		/// Marks a receive operation as started; throws when one already runs.
		/// </summary>
		public void wkmhz()
		{
			if (Interlocked.Exchange(ref this.receiving, 1) != 0)
				throw new InvalidOperationException("Another receive operation is in progress.");
		}

		/// <summary>
		/// Marks the receive operation as ended.
		/// </summary>
		public void etkdr()
		{
			Volatile.Write(ref this.receiving, 0);
		}

		/// <summary>
		/// Marks a send operation as started; throws when one already runs.
		/// </summary>
		public void quqru()
		{
			if (Interlocked.Exchange(ref this.sending, 1) != 0)
				throw new InvalidOperationException("Another send operation is in progress.");
		}

		/// <summary>
		/// Marks the send operation as ended.
		/// </summary>
		public void hqhlv()
		{
			Volatile.Write(ref this.sending, 0);
		}

		/// <summary>
		/// Runs the shutdown the first time only, and not once the channel is closed.
		/// </summary>
		public Task npmlz(Func<Task> shutdown)
		{
			if (Volatile.Read(ref this.disposed) != 0 || Interlocked.Exchange(ref this.shutdown, 1) != 0)
				return TaskHelper.CompletedTask;
			return shutdown();
		}

		/// <summary>
		/// Marks the channel as closed and runs the release.
		/// </summary>
		public Task eyinv(Func<Task> release)
		{
			Interlocked.Exchange(ref this.disposed, 1);
			return release();
		}

		public override string ToString()
		{
			return StringUtil.Format("{0} (shut down: {1}, closed: {2})", typeof(T).Name, Volatile.Read(ref this.shutdown) != 0, Volatile.Read(ref this.disposed) != 0);
		}
	}
}
