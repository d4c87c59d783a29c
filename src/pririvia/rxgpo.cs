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
	internal static class rxgpo
	{
		public static Task ynsnk(Task task, TimeSpan timeout)
		{
			if (timeout <= TimeSpan.Zero)
				return task;
			return task.WaitAsync(timeout);
		}

		public static Task<T> mtexy<T>(Task<T> task, TimeSpan timeout)
		{
			if (timeout <= TimeSpan.Zero)
				return task;
			return task.WaitAsync(timeout);
		}

		public static Task kagtw(Task task, CancellationToken cancellationToken)
		{
			return task.WaitAsync(cancellationToken);
		}

		public static Task<T> kagtw<T>(Task<T> task, CancellationToken cancellationToken)
		{
			return task.WaitAsync(cancellationToken);
		}

		public static Task<T> zywzy<T>(Task<T> task, TimeSpan timeout, CancellationToken cancellationToken)
		{
			if (timeout <= TimeSpan.Zero)
				return task.WaitAsync(cancellationToken);
			return task.WaitAsync(timeout, cancellationToken);
		}
	}
}
