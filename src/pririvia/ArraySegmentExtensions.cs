/*
 * Copies and slices array segments, and walks a segment in fixed-size chunks, either calling an
 * action for each chunk or chaining asynchronous actions one after another. The asynchronous walk
 * stays synchronous while each returned task has already finished, and attaches a continuation
 * only when a task is still pending, so chunks never overlap. A TaskCompletionSource reports the
 * end, the first fault or a cancellation.
 */
using System;
using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// Helpers for array segments.
	/// </summary>
	internal static class ArraySegmentExtensions
	{
		/// <summary>
		/// A default segment has a null Array and throws; otherwise Count elements starting at
		/// Offset are copied into a new array.
		/// </summary>
		public static T[] ToArray<T>(this ArraySegment<T> segment)
		{
			if (segment.Array == null)
			{
				throw new InvalidOperationException("Array is null.");
			}

			var result = new T[segment.Count];
			Array.Copy(segment.Array, segment.Offset, result, 0, result.Length);
			return result;
		}

		public static ArraySegment<T> Take<T>(this ArraySegment<T> segment, int count)
		{
			return new ArraySegment<T>(segment.Array, segment.Offset, count);
		}

		/// <summary>
		/// Offsets are relative to the segment, so Offset 2 and Count 6 with Skip(3) give Offset 5
		/// and Count 3; the ArraySegment constructor throws when the result runs past the array.
		/// </summary>
		public static ArraySegment<T> Skip<T>(this ArraySegment<T> segment, int offset)
		{
			return new ArraySegment<T>(segment.Array, segment.Offset + offset, segment.Count - offset);
		}

		public static ArraySegment<T> Slice<T>(this ArraySegment<T> segment, int offset, int count)
		{
			return new ArraySegment<T>(segment.Array, segment.Offset + offset, count);
		}

		/// <summary>
		/// A Count of 10 with chunkSize 4 gives chunks of 4, 4 and 2, and an empty segment calls
		/// nothing.
		/// </summary>
		public static void ForEachChunk<T>(this ArraySegment<T> segment, Action<ArraySegment<T>> action, int chunkSize)
		{
			int offset = 0;
			int remaining = segment.Count;

			while (remaining > 0)
			{
				int count = Math.Min(remaining, chunkSize);
				action(Slice<T>(segment, offset, count));
				offset += count;
				remaining -= count;
			}
		}

		public static Task ForEachChunkAsync<T>(this ArraySegment<T> segment, Func<ArraySegment<T>, object, Task> action, object state, int chunkSize)
		{
			var completion = new TaskCompletionSource<object>();
			ProcessChunks(segment, action, state, chunkSize, 0, segment.Count, completion);
			return completion.Task;
		}

		private static void ProcessChunks<T>(ArraySegment<T> segment, Func<ArraySegment<T>, object, Task> action, object state, int chunkSize, int offset, int remaining, TaskCompletionSource<object> completion)
		{
			try
			{
				while (remaining > 0)
				{
					int count = Math.Min(remaining, chunkSize);
					Task task = action(Slice<T>(segment, offset, count), state);
					offset += count;
					remaining -= count;

					// A pending task ends this loop; its continuation resumes from the offset and
					// remaining left after this chunk, unless the task faulted or was cancelled.
					if (!task.IsCompleted)
					{
						int nextOffset = offset;
						int nextRemaining = remaining;

						task.ContinueWith(t =>
						{
							if (TrySetFailure(t, completion))
							{
								return;
							}

							ProcessChunks(segment, action, state, chunkSize, nextOffset, nextRemaining, completion);
						}, TaskContinuationOptions.ExecuteSynchronously);

						return;
					}

					if (TrySetFailure(task, completion))
					{
						return;
					}
				}
			}
			catch (Exception ex)
			{
				// An exception thrown by the action itself faults the returned task.
				completion.SetException(ex);
				return;
			}

			completion.SetResult(null);
		}

		private static bool TrySetFailure(Task task, TaskCompletionSource<object> completion)
		{
			if (task.IsFaulted)
			{
				// Passes on the first inner exception, unwrapping the AggregateException of the
				// failed task.
				completion.SetException(task.Exception.InnerException);
				return true;
			}

			if (task.IsCanceled)
			{
				completion.SetCanceled();
				return true;
			}

			return false;
		}
	}
}
