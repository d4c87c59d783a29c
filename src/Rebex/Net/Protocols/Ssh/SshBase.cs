/*
 * Tracks the channels of one SSH connection in a concurrent map keyed by channel number, and hands
 * negotiation, channel opening and port forwarding to the owning session. A number is first
 * reserved with a null entry by GetUnusedChannelNumber, then filled by RegisterChannel, and later
 * removed by UnregisterChannelAsync, which shuts down and disposes the channel. ShutdownAsync
 * detaches the whole map by setting the field to null, after which unregistering does nothing and
 * reports success.
 */
#pragma warning disable 1591
namespace Rebex.Net.Protocols.Ssh
{
	using System;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.Linq;
	using System.Net;
	using System.Net.Sockets;
	using System.Threading;
	using System.Threading.Tasks;
	using pririvia;
	using Rebex.Net.Protocols.Ssh.Packets;
	using NegotiationResult = HttpLib.NegotiationResult;

	/// <summary>
	/// Base of the SSH connection protocol; keeps track of the session's channels.
	/// </summary>
	internal abstract class SshBase : ChannelOwner
	{
		/// <summary>
		/// Values may be null while a number is reserved but not yet registered; the field itself
		/// becomes null once ShutdownAsync has run.
		/// </summary>
		private ConcurrentDictionary<int, Channel> channels;
		private readonly Session session;
		private int lastChannelNumber;

		/// <summary>
		/// Gets protocol identification string.
		/// </summary>
		/// <value><see cref="string"/> containing protocol identification string.</value>
		public override string ProtocolString => "ssh-connection";

		public override IChannel[] GetChannels()
		{
			// An empty map returns the shared EmptyChannels array instead of allocating a new one.
			if (channels.Values.Count == 0)
			{
				return EmptyChannels;
			}

			return channels.Values.Cast<IChannel>().ToArray();
		}

		protected SshBase(Session session, Logger iLogger)
			: base(iLogger)
		{
			channels = new ConcurrentDictionary<int, Channel>();
			this.session = session;
		}

		internal int GetUnusedChannelNumber()
		{
			while (true)
			{
				// When the counter wraps past int.MaxValue it turns negative. The CompareExchange
				// then resets it to 0 only if no other thread has moved it since, so the next pass
				// yields 1.
				int channelNumber = Interlocked.Increment(ref lastChannelNumber);
				if (channelNumber < 0)
				{
					Interlocked.CompareExchange(ref lastChannelNumber, 0, channelNumber);
				}
				else if (channels.TryAdd(channelNumber, null))
					return channelNumber;
			}
		}

		internal void RegisterChannel(int channelNumber, Channel channel)
		{
			channels[channelNumber] = channel;
		}

		internal Task<bool> UnregisterChannelAsync(int channelNumber)
		{
			ConcurrentDictionary<int, Channel> channels = this.channels;
			// A null map means the session has already shut down and disposed every channel, so
			// there is nothing left to do.
			if (channels == null)
			{
				return TaskHelper.TrueTask;
			}

			if (!channels.TryRemove(channelNumber, out Channel channel))
			{
				throw new SshException(
					true,
					SshProblem.PacketParseError,
					StringUtil.Format("Channel {0} does not exist.", channelNumber));
			}

			// A null entry is a reserved number that was never registered, so it is removed
			// without any shutdown or disposal.
			if (channel != null)
			{
				logger.WriteLine(LogLevel.Debug, "Removed channel {0}.", channel.Number);
			}

			return channel != null ? this.ShutdownChannelAsync(channel) : TaskHelper.TrueTask;
		}

		private async Task<bool> ShutdownChannelAsync(Channel channel)
		{
			try
			{
				// A failed shutdown is only logged, so disposal below still runs.
				await channel.ShutdownAsync().ConfigureAwait(false);
			}
			catch (Exception error)
			{
				logger.WriteLine(LogLevel.Error, "Channel.ShutdownAsync failed with exception: {0}", error);
			}

			await channel.DisposeAsync().ConfigureAwait(false);

			return true;
		}

		protected bool GetChannel(int number, out Channel channel)
		{
			return channels.TryGetValue(number, out channel);
		}

		protected async Task DispatchChildPacketAsync(Task task, ProcessingStatus status, int channelNumber)
		{
			try
			{
				await task.ConfigureAwait(false);
			}
			catch (Exception error)
			{
				logger.WriteLine(
					LogLevel.Error,
					"Processing of '{0}' failed with exception: {1}",
					status.AsString(),
					error);
			}

			// The channel is unregistered even when the task failed. The second await then
			// rethrows that failure to the caller.
			if (status == ProcessingStatus.Disposable)
			{
				await this.UnregisterChannelAsync(channelNumber).ConfigureAwait(false);
			}

			await task.ConfigureAwait(false);
		}

		protected override async Task ShutdownAsync()
		{
			logger.WriteLine(LogLevel.Debug, "Shutting down session.");

			// capture channels and remove reference to avoid race with UnregisterChannelAsync
			ConcurrentDictionary<int, Channel> channels = this.channels;
			// Only the caller whose CompareExchange swaps the field to null shuts the channels
			// down, so concurrent calls cannot shut a channel down twice.
			if (channels != null && (channels = Interlocked.CompareExchange(ref this.channels, null, channels)) != null)
			{
				ICollection<Channel> values = channels.Values;
				foreach (Channel channel in values)
				{
					if (channel != null)
					{
						logger.WriteLine(LogLevel.Debug, "Shutting down channel {0}.", channel.Number);

						await this.ShutdownChannelAsync(channel).ConfigureAwait(false);
					}
				}

				logger.WriteLine(LogLevel.Debug, "Removing all channels.");

				// remove all channels
				channels.Clear();
			}
		}

		/// <summary>
		/// This method and the ones below pass the call straight to the session given to the
		/// constructor.
		/// </summary>
		internal NegotiationResult Negotiate(string clientValue, string serverValue, out string negotiatedValue)
		{
			return session.Negotiate(clientValue, serverValue, out negotiatedValue);
		}

		protected Task<SshOpenOrForwardResult<SSH_OPEN_RESULT, NegotiationResult>> OpenAsync(string type, int channelNumber)
		{
			return this.session.OpenAsync(type, channelNumber);
		}

		protected bool DoDirectForward(string host, int port)
		{
			return session.DoDirectForward(host, port);
		}

		protected bool DoLocalForward(Socket so, out int localport)
		{
			return this.session.DoLocalForward(so, out localport);
		}

		protected void DoRemoteForward(EndPoint rqaddr, int rqport)
		{
			this.session.DoRemoteForward(rqaddr, rqport);
		}

		protected SocksResult DoSocks(Socket so, int localport)
		{
			return this.session.DoSocks(so, localport);
		}

		internal object GetForwardingHandlers()
		{
			return this.session.GetForwardingHandlers();
		}
	}
}
