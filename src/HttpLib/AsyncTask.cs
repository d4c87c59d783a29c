using System;
using System.Threading.Tasks;

namespace HttpLib
{
	/// <summary>
	/// Exposes tasks through the Begin/End asynchronous pattern.
	/// </summary>
	internal static class AsyncTask
	{
		/// <summary>
		/// Wraps the task in an <see cref="IAsyncResult"/> that calls <paramref name="callback"/> when the task completes.
		/// </summary>
		public static IAsyncResult ToAsyncResult(AsyncCallback callback, object state, Task task)
		{
			return TaskToAsyncResult.Begin(task, callback, state);
		}

		/// <summary>
		/// Waits for the task behind <paramref name="asyncResult"/> and rethrows its exception, if any.
		/// </summary>
		public static void ExtractResult(IAsyncResult asyncResult)
		{
			TaskToAsyncResult.End(asyncResult);
		}

		/// <summary>
		/// Waits for the task behind <paramref name="asyncResult"/> and returns its result or rethrows its exception.
		/// </summary>
		public static T ExtractResult<T>(IAsyncResult asyncResult)
		{
			return TaskToAsyncResult.End<T>(asyncResult);
		}
	}
}
