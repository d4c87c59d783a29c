using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// The entry points of one connection's dataflow: the sender, the receiver and the handshake controller.
	/// </summary>
	internal class hjjsz : ytzxs
	{
		private readonly ehfdg channel;

		private readonly mroem processingResult;

		public hjjsz(ehfdg sender, ehfdg receiver, wbkzq handshake, mroem processingResult)
		{
			this.channel = sender;
			this.exyrq = sender;
			this.pyxpq = receiver;
			this.ireyz = handshake;
			this.processingResult = processingResult;
		}

		public ervld exyrq { get; private set; }

		public iiwgt pyxpq { get; private set; }

		public wbkzq ireyz { get; private set; }

		public async Task DisposeAsync()
		{
			try
			{
				await this.ireyz.DisposeAsync().ConfigureAwait(false);
			}
			finally
			{
				await this.channel.DisposeAsync().ConfigureAwait(false);
			}
		}
	}
}
