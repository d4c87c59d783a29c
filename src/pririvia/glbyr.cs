/*
 * Holds a value of type `T` and runs async operations on it one at a time through `flmlx`. Each
 * operation receives a snapshot of the current value and a setter to replace it. A monitor on
 * `lock1` guards the field itself, so `vqkvj` can read it without waiting in the async queue.
 */
using System;
using System.Threading.Tasks;

namespace pririvia
{
	class glbyr<T> : IDisposable
	{
		T obj;
		readonly flmlx lock1 = new flmlx();


		public delegate void bbfyx(T state);

		public
		glbyr(T obj)
		{
			this.SetValue(obj);
		}


		public
		T vqkvj
		{
			get
			{
				lock (lock1)
				{
					return this.obj;
				}
			}
		}


		public void Dispose()
		{
			lock1.Dispose();
		}


		public Task gptje(Func<T, glbyr<T>.bbfyx, Task> task)
		{
			return this.lock1.zpjvk(
				() =>
				{
					T state;

					// The monitor on the `flmlx` instance only protects the field read; the async
					// queue is what keeps whole operations from overlapping.
					lock (this.lock1)
					{
						state = this.obj;
					}

					return task(state, this.SetValue);
				},
				null);
		}

		public
		Task<T1> kurre<T1>(Func<T, glbyr<T>.bbfyx, Task<T1>> operation)
		{
			return this.lock1.wnryc(
				() =>
				{
					T state;

					lock (this.lock1)
					{
						state = this.obj;
					}

					return operation(state, this.SetValue);
				},
				null);
		}

		private
		void SetValue(T obj)
		{
			lock (this.lock1)
			{
				this.obj = obj;
			}
		}
	}
}
