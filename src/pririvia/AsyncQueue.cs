/*
 * Holds items in a producer-consumer collection (a ConcurrentQueue by default) and calls znwwr on
 * the semaphore field after each add, while each take awaits the task from wwmft and then removes
 * one item in a continuation. Dispose passes semaphore disposal to rnjtp.tffhl and then sets the
 * disposed flag, after which the other public members throw ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace pririvia
{
	class AsyncQueue<T> : nquax<T>, IDisposable
	{
		const string AddFailedMessage = "Could not add item to the collection.";
		const string TakeFailedMessage = "Could not take item from the collection.";

		readonly plivf semaphore;
		readonly IProducerConsumerCollection<T> collection;

		bool disposed;
		readonly Func<Task, T> takeContinuation;

		public AsyncQueue()
			: this(new ConcurrentQueue<T>())
		{
		}

		public AsyncQueue(
			IProducerConsumerCollection<T> innerCollection)
		{
			if (innerCollection == null)
			{
				throw new ArgumentNullException("innerCollection");
			}

			collection = innerCollection;
			semaphore = new plivf(0, int.MaxValue);
			disposed = false;
			// Built once so every TakeAsync call reuses the same delegate.
			takeContinuation = t => TakeItem();
		}


		public void Enqueue(T item)
		{
			ThrowIfDisposed();
			AddItem(item);
		}

		public Task dhrzc(T item)
		{
			ThrowIfDisposed();
			AddItem(item);

			return TaskHelper.CompletedTask;
		}

		public Task<T> DequeueAsync(CancellationToken cancellationToken)
		{
			ThrowIfDisposed();

			return TakeAsync(cancellationToken);
		}

		public T[] pootg()
		{
			ThrowIfDisposed();

			// Copies the current contents without removing anything.
			return collection.ToArray();
		}


		public void Dispose()
		{
			if (disposed)
			{
				return;
			}

			rnjtp.tffhl(DisposeSemaphore);

			disposed = true;
		}


		protected void ThrowIfDisposed()
		{
			if (disposed)
			{
				throw new ObjectDisposedException(
					"SimpleAsyncProducerConsumerCollection");
			}
		}

		private
		Task<T> TakeAsync(CancellationToken cancellationToken)
		{
			// The continuation runs only if the wait succeeds; if it faults or is canceled, the
			// returned task ends canceled instead of calling TakeItem. CancellationToken.None
			// keeps the token from canceling a take after the wait has succeeded.
			return this.semaphore.wwmft(
				cancellationToken)
				.ContinueWith(takeContinuation,
					CancellationToken.None,
					TaskContinuationOptions.NotOnFaulted |
					TaskContinuationOptions.NotOnCanceled |
					TaskContinuationOptions.ExecuteSynchronously,
					TaskScheduler.Default);
		}

		private
		T TakeItem()
		{
			T item;
			if (!collection.TryTake(out item))
			{
				// Something bad happened. There is a bug most likely.
				throw new InvalidOperationException(
					TakeFailedMessage);
			}

			return item;
		}

		private
		void AddItem(T item)
		{
			if (!this.collection.TryAdd(item))
			{
				// Something bad happened. There is a bug most likely.
				throw new InvalidOperationException(
					AddFailedMessage);
			}
			// Called only after TryAdd succeeds, so a released taker finds an item.
			this.semaphore.znwwr();
		}

		private
		void DisposeSemaphore()
		{
			this.semaphore.Dispose();
		}
	}
}
