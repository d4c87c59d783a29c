using System.Threading.Tasks;
using pririvia;

namespace Rebex.Net.Protocols.Ssh
{
	/// <summary>
	/// Base of a protocol that runs over a session and owns channels.
	/// </summary>
	internal abstract class ChannelOwner
	{
		/// <summary>
		/// The channel list of an owner that has none.
		/// </summary>
		protected static readonly IChannel[] EmptyChannels = new IChannel[0];

		protected readonly Logger logger;

		protected ChannelOwner(Logger logger)
		{
			this.logger = logger;
		}

		/// <summary>
		/// Gets the name of the protocol.
		/// </summary>
		public abstract string ProtocolString { get; }

		/// <summary>
		/// Returns the channels the owner has now.
		/// </summary>
		public abstract IChannel[] GetChannels();

		/// <summary>
		/// Shuts down and releases every channel.
		/// </summary>
		protected abstract Task ShutdownAsync();
	}
}
