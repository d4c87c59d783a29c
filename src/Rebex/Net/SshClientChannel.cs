using System;
using System.Threading;
using System.Threading.Tasks;
using pririvia;

namespace Rebex.Net
{
	/// <summary>
	/// An outgoing channel of a client session; a tunnel over it takes the local channel number as
	/// its id.
	/// </summary>
	internal abstract class SshClientChannel : IOutgoingChannel
	{
		private readonly int localChannel;

		protected SshClientChannel(int localChannel)
		{
			this.localChannel = localChannel;
		}

		/// <summary>
		/// Gets the number this side gave the channel.
		/// </summary>
		public int LocalChannel
		{
			get { return this.localChannel; }
		}

		public abstract int Id { get; }

		public abstract Task<int> SendAsync(ArraySlice<byte> data, CancellationToken cancellationToken);

		public abstract Task AdjustWindowAsync();

		public abstract Task SendEndOfFileAsync();

		public abstract Task CloseAsync(Exception error);
	}
}
