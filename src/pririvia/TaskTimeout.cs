using System;
using System.Threading;
using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// Puts a timeout or a cancellation token on a task: the returned task ends as the task
	/// does, or with a TimeoutException when the time runs out first, or cancelled when the token
	/// is cancelled first. A zero or negative timeout means no timeout.
	/// </summary>
	internal static class TaskTimeout
	{
		public static Task TimeoutAfter(this Task task, TimeSpan timeout)
		{
			if (timeout <= TimeSpan.Zero)
				return task;
			return task.WaitAsync(timeout);
		}

		public static Task<T> TimeoutAfter<T>(this Task<T> task, TimeSpan timeout)
		{
			if (timeout <= TimeSpan.Zero)
				return task;
			return task.WaitAsync(timeout);
		}

		public static Task WithCancellation(this Task task, CancellationToken cancellationToken)
		{
			return task.WaitAsync(cancellationToken);
		}

		public static Task<T> WithCancellation<T>(this Task<T> task, CancellationToken cancellationToken)
		{
			return task.WaitAsync(cancellationToken);
		}

		public static Task<T> zywzy<T>(this Task<T> task, TimeSpan timeout, CancellationToken cancellationToken)
		{
			if (timeout <= TimeSpan.Zero)
				return task.WaitAsync(cancellationToken);
			return task.WaitAsync(timeout, cancellationToken);
		}

		public static Task vrhia(this Task task, CancellationToken cancellationToken)
		{
			return WithCancellation(task, cancellationToken);
		}

		public static Task xawxf(this Task task, TimeSpan timeout, CancellationToken cancellationToken)
		{
			if (timeout <= TimeSpan.Zero)
				return task.WaitAsync(cancellationToken);
			return task.WaitAsync(timeout, cancellationToken);
		}
	}
}
