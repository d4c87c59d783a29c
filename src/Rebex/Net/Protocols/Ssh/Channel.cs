using System.Threading.Tasks;

namespace Rebex.Net.Protocols.Ssh
{
	/// <summary>
	/// Base of the channels a <see cref="ChannelOwner"/> keeps.
	/// </summary>
	internal abstract class Channel : IChannel
	{
		private readonly int number;

		protected Channel(int number)
		{
			this.number = number;
		}

		/// <summary>
		/// Gets the number this side gave the channel.
		/// </summary>
		public int Number
		{
			get { return this.number; }
		}

		/// <summary>
		/// Ends the channel's work; its owner calls this before <see cref="DisposeAsync"/>.
		/// </summary>
		public abstract Task ShutdownAsync();

		/// <summary>
		/// Releases the channel's resources.
		/// </summary>
		public abstract Task DisposeAsync();
	}
}
