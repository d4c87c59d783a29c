using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace pririvia
{
	/// <summary>
	/// A callback context owned by one thread. Callbacks posted from any thread wait in a queue
	/// until the owner disposes the context's handle, which runs them on the owner thread and then
	/// closes the context. Each thread has one registered context, found by its managed thread id,
	/// and one alternate context that is not registered.
	/// </summary>
	internal sealed class anrop
	{
		/// <summary>
		/// The registered contexts, keyed by the managed id of their owner thread.
		/// </summary>
		public static readonly ConcurrentDictionary<int, anrop> pgwfm = new ConcurrentDictionary<int, anrop>();

		[ThreadStatic]
		private static anrop alternate;

		private readonly int ownerThreadId;
		private readonly bool registered;
		private readonly Queue<Item> queue = new Queue<Item>();
		private readonly object sync = new object();
		private volatile bool running;
		private volatile bool closed;

		private anrop(bool registered)
		{
			this.ownerThreadId = Thread.CurrentThread.ManagedThreadId;
			this.registered = registered;
		}

		/// <summary>
		/// Gets whether the owner thread is running this context's callbacks right now.
		/// </summary>
		public bool tzwrv
		{
			get { return this.running; }
		}

		/// <summary>
		/// Gets whether the context is closed; it then accepts no more callbacks.
		/// </summary>
		public bool hnxav
		{
			get { return this.closed; }
		}

		/// <summary>
		/// Gets the current thread's registered context, creating and registering it if needed.
		/// </summary>
		public static anrop abysx()
		{
			return pgwfm.GetOrAdd(Thread.CurrentThread.ManagedThreadId, _ => new anrop(true));
		}

		/// <summary>
		/// Gets the current thread's alternate context, creating it if needed.
		/// </summary>
		public static anrop edqqe()
		{
			if (alternate == null)
				alternate = new anrop(false);
			return alternate;
		}

		/// <summary>
		/// Gets the handle of the current thread's registered context.
		/// </summary>
		public static jhtbo locsh()
		{
			return new jhtbo(abysx());
		}

		/// <summary>
		/// Gets the handle of the current thread's alternate context.
		/// </summary>
		public static jhtbo fuvdv()
		{
			return new jhtbo(edqqe());
		}

		/// <summary>
		/// Queues the callback for the owner thread.
		/// </summary>
		public void Post(SendOrPostCallback callback, object state)
		{
			this.Enqueue(new Item(callback, state, null));
		}

		/// <summary>
		/// Runs the callback on the owner thread: at once when called there, otherwise queued,
		/// waiting until it has run and rethrowing what it threw.
		/// </summary>
		public void Send(SendOrPostCallback callback, object state)
		{
			if (Thread.CurrentThread.ManagedThreadId == this.ownerThreadId)
			{
				callback(state);
				return;
			}

			Item item;
			using (ManualResetEvent done = new ManualResetEvent(false))
			{
				item = new Item(callback, state, done);
				this.Enqueue(item);
				done.WaitOne();
			}

			if (item.Error != null)
				ExceptionHelper.Rethrow(item.Error);
		}

		private void Enqueue(Item item)
		{
			lock (this.sync)
			{
				if (this.closed)
					throw new InvalidOperationException("Operation already completed.");
				this.queue.Enqueue(item);
			}
		}

		/// <summary>
		/// Runs the queued callbacks, including those queued meanwhile, then closes the context.
		/// </summary>
		private void RunAndClose()
		{
			try
			{
				this.running = true;
				while (true)
				{
					Item item;
					lock (this.sync)
					{
						if (this.queue.Count == 0)
						{
							this.closed = true;
							break;
						}
						item = this.queue.Dequeue();
					}
					item.Run();
				}
			}
			finally
			{
				this.running = false;
				Item[] left;
				lock (this.sync)
				{
					this.closed = true;
					left = this.queue.ToArray();
					this.queue.Clear();
				}

				// Senders still waiting are released with an error; posted callbacks are dropped.
				foreach (Item item in left)
					item.Fail();

				if (this.registered)
				{
					anrop current;
					if (pgwfm.TryGetValue(this.ownerThreadId, out current) && current == this)
						pgwfm.TryRemove(this.ownerThreadId, out current);
				}
				else if (alternate == this)
				{
					alternate = null;
				}
			}
		}

		/// <summary>
		/// The owner's handle of a context: disposing it on the owner thread runs the queued
		/// callbacks and closes the context.
		/// </summary>
		public sealed class jhtbo : IDisposable
		{
			private anrop context;

			internal jhtbo(anrop context)
			{
				this.context = context;
			}

			public void Dispose()
			{
				anrop c = Interlocked.Exchange(ref this.context, null);
				if (c != null)
					c.RunAndClose();
			}
		}

		private sealed class Item
		{
			private readonly SendOrPostCallback callback;
			private readonly object state;
			private readonly ManualResetEvent done;

			public Item(SendOrPostCallback callback, object state, ManualResetEvent done)
			{
				this.callback = callback;
				this.state = state;
				this.done = done;
			}

			public Exception Error { get; private set; }

			public void Run()
			{
				if (this.done == null)
				{
					this.callback(this.state);
					return;
				}

				try
				{
					this.callback(this.state);
				}
				catch (Exception ex)
				{
					this.Error = ex;
				}
				finally
				{
					this.done.Set();
				}
			}

			public void Fail()
			{
				if (this.done == null)
					return;
				this.Error = new InvalidOperationException("Operation already completed.");
				this.done.Set();
			}
		}
	}
}
