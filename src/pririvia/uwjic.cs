using System;
using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// A source that hands its content to a callback segment by segment.
	/// </summary>
	internal interface uwjic<T>
	{
		/// <summary>
		/// Calls the callback with each segment in turn and waits for its task before the next one.
		/// </summary>
		Task CopyToAsync(Func<ArraySegment<T>, object, Task> callback, object state);
	}
}
