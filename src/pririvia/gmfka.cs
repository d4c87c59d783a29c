using System;
using System.IO;
using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// Memory stream that collects a request body and hands it on as a segment source.
	/// </summary>
	internal class gmfka : MemoryStream, uwjic<byte>
	{
		/// <summary>
		/// A negative size stands for an unknown length and starts with the default capacity.
		/// </summary>
		public gmfka(int size)
			: base(size > 0 ? size : 0)
		{
		}

		/// <summary>
		/// Passes everything written so far, whatever the current position, to the callback as one
		/// segment; an empty stream makes no call.
		/// </summary>
		public Task CopyToAsync(Func<ArraySegment<byte>, object, Task> callback, object state)
		{
			if (Length == 0)
				return Task.CompletedTask;

			return callback(new ArraySegment<byte>(GetBuffer(), 0, (int)Length), state);
		}
	}
}
