using System;
using System.IO;
using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// A channel over a stream (a secure stream made by a custom factory).
	/// </summary>
	internal class vrjgy : ISocketChannel
	{
		private readonly Stream stream;

		public vrjgy(Stream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			this.stream = stream;
		}

		public Task<int> ReceiveAsync(ArraySegment<byte> data)
		{
			return this.stream.ReadAsync(data.Array, data.Offset, data.Count);
		}

		public async Task<int> SendAsync(ArraySegment<byte> data)
		{
			await this.stream.WriteAsync(data.Array, data.Offset, data.Count).ConfigureAwait(false);
			await this.stream.FlushAsync().ConfigureAwait(false);
			return data.Count;
		}

		public Task ShutdownAsync()
		{
			return this.stream.FlushAsync();
		}

		public void Dispose()
		{
			this.stream.Dispose();
		}

		public Task DisposeAsync()
		{
			this.stream.Dispose();
			return TaskHelper.CompletedTask;
		}
	}
}
