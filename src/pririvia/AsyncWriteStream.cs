using System.Threading;
using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// A stream with its own asynchronous write.
	/// </summary>
	internal interface AsyncWriteStream
	{
		/// <summary>
		/// True when WriteAsync should serve the stream's Begin/End write calls.
		/// </summary>
		bool SupportsAsyncWrite { get; }

		Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken);
	}
}
