using System.Threading;
using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// A stream with its own asynchronous read.
	/// </summary>
	internal interface AsyncReadStream
	{
		/// <summary>
		/// True when ReadAsync should serve the stream's Begin/End read calls.
		/// </summary>
		bool SupportsAsyncRead { get; }

		Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken);
	}
}
