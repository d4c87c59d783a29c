using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Sources;

namespace pririvia
{
	/// <summary>
	/// The result of one operation at a time, awaitable and reused for the next operation.
	/// Only the first outcome after a reset counts; later ones are ignored.
	/// </summary>
	internal sealed class nioda<T> : IValueTaskSource<T>
	{
		private ManualResetValueTaskSourceCore<T> core;
		private int completed;

		public nioda()
		{
			this.core.RunContinuationsAsynchronously = true;
		}

		/// <summary>
		/// Makes the object ready for the next operation.
		/// </summary>
		public void jluvs()
		{
			this.core.Reset();
			Interlocked.Exchange(ref this.completed, 0);
		}

		/// <summary>
		/// Completes the operation with the result.
		/// </summary>
		public void jkjeo(T result)
		{
			if (Interlocked.Exchange(ref this.completed, 1) == 0)
				this.core.SetResult(result);
		}

		/// <summary>
		/// Completes the operation with the exception.
		/// </summary>
		public void vxtuy(Exception exception)
		{
			if (Interlocked.Exchange(ref this.completed, 1) == 0)
				this.core.SetException(exception);
		}

		/// <summary>
		/// Completes the operation as canceled.
		/// </summary>
		public void dncfe()
		{
			if (Interlocked.Exchange(ref this.completed, 1) == 0)
				this.core.SetException(new OperationCanceledException());
		}

		public ValueTaskAwaiter<T> GetAwaiter()
		{
			return new ValueTask<T>(this, this.core.Version).GetAwaiter();
		}

		T IValueTaskSource<T>.GetResult(short token)
		{
			return this.core.GetResult(token);
		}

		ValueTaskSourceStatus IValueTaskSource<T>.GetStatus(short token)
		{
			return this.core.GetStatus(token);
		}

		void IValueTaskSource<T>.OnCompleted(Action<object> continuation, object state, short token, ValueTaskSourceOnCompletedFlags flags)
		{
			this.core.OnCompleted(continuation, state, token, flags);
		}
	}
}
