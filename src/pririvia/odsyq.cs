using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Rebex;
using Rebex.Net;
using Rebex.Net.Protocol;

namespace pririvia
{
	/// <summary>
	/// The "ssh-connection" service of a server session (RFC 4254): it opens the client's
	/// "session" channels, passes each channel its messages and refuses global requests. The
	/// sub-systems of the channels come from the authenticated user's object, a <see cref="keirv"/>.
	/// </summary>
	internal sealed class odsyq : PooledService
	{
		private const long InitialWindowSize = 131072;

		private const uint MaximumPacketSize = 32768;

		private readonly qqkjw owner;

		private readonly object syncRoot = new object();

		private readonly Dictionary<int, jmwfn> channels = new Dictionary<int, jmwfn>();

		private int nextChannelId;

		public odsyq(qqkjw owner, dqubd session) : base(session)
		{
			this.owner = owner;
		}

		public override string ServiceName
		{
			get { return "ssh-connection"; }
		}

		/// <summary>
		/// Returns the object of the authenticated user.
		/// </summary>
		public object womap()
		{
			return this.owner != null ? this.owner.maimp() : null;
		}

		public override ihqgd[] GetDependencies()
		{
			lock (this.syncRoot)
			{
				jmwfn[] result = new jmwfn[this.channels.Count];
				this.channels.Values.CopyTo(result, 0);
				return result;
			}
		}

		protected internal override async Task HandleAsync(PacketType request, PacketStream context, int index)
		{
			switch (request)
			{
				case PacketType.GlobalRequest:
				{
					string name = Encoding.UTF8.GetString(context.zzcdx());
					bool wantReply = context.chgzi() != 0;
					this.Session.sglbh(LogLevel.Debug, "Refusing global request '{0}'.", name);
					if (wantReply)
						await this.Session.fcsrj(new SimpleMessage(PacketType.RequestFailure)).ConfigureAwait(false);
					return;
				}
				case PacketType.ChannelOpen:
					await this.OpenChannelAsync(new sgyyb(context)).ConfigureAwait(false);
					return;
				case PacketType.ChannelWindowAdjust:
				case PacketType.ChannelData:
				case PacketType.ChannelExtendedData:
				case PacketType.ChannelEof:
				case PacketType.ChannelClose:
				case PacketType.ChannelRequest:
				case PacketType.ChannelSuccess:
				case PacketType.ChannelFailure:
				{
					int channelId = context.nbtge();
					jmwfn channel;
					lock (this.syncRoot)
					{
						this.channels.TryGetValue(channelId, out channel);
					}
					if (channel == null)
						throw new SshException(true, SshProblem.PacketParseError, StringUtil.Format("Received packet for unknown channel {0}.", channelId));

					await channel.wicln(request, context, index).ConfigureAwait(false);
					if (request == PacketType.ChannelClose)
					{
						lock (this.syncRoot)
						{
							this.channels.Remove(channelId);
						}
						await channel.DisposeAsync().ConfigureAwait(false);
					}
					return;
				}
				default:
					await this.Session.fcsrj(new MSG_UNIMPLEMENTED(index)).ConfigureAwait(false);
					return;
			}
		}

		private async Task OpenChannelAsync(sgyyb open)
		{
			keirv factory = this.womap() as keirv;
			if (open.ChannelType != "session" || factory == null)
			{
				this.Session.sglbh(LogLevel.Info, "Refusing channel of type '{0}'.", open.ChannelType);
				await this.Session.fcsrj(new OpenFailure(open.kslmw, 3, "Unknown channel type.")).ConfigureAwait(false);
				return;
			}

			int channelId;
			lock (this.syncRoot)
			{
				channelId = this.nextChannelId++;
			}
			pilzb confirmation = new pilzb(open.kslmw, channelId, InitialWindowSize, MaximumPacketSize);
			jmwfn channel = new jmwfn(this.Session, factory, open, confirmation, false);
			lock (this.syncRoot)
			{
				this.channels.Add(channelId, channel);
			}
			this.Session.fuxnm(LogLevel.Debug, "Opened channel {0} for remote channel {1}.", channelId, open.kslmw);
			await this.Session.fcsrj(confirmation).ConfigureAwait(false);
		}

		protected override async Task OnShutdownAsync()
		{
			jmwfn[] open;
			lock (this.syncRoot)
			{
				open = new jmwfn[this.channels.Count];
				this.channels.Values.CopyTo(open, 0);
				this.channels.Clear();
			}
			foreach (jmwfn channel in open)
			{
				await channel.DisposeAsync().ConfigureAwait(false);
			}
		}

		/// <summary>
		/// A message with no body.
		/// </summary>
		private sealed class SimpleMessage : Packet
		{
			public SimpleMessage(PacketType type) : base(type)
			{
			}

			protected override void InnerSerialize(PacketBuffer writer)
			{
			}
		}

		/// <summary>
		/// SSH_MSG_CHANNEL_OPEN_FAILURE (RFC 4254 5.1).
		/// </summary>
		private sealed class OpenFailure : Packet
		{
			private readonly int recipientChannel;

			private readonly int reasonCode;

			private readonly string description;

			public OpenFailure(int recipientChannel, int reasonCode, string description) : base(PacketType.ChannelOpenFailure)
			{
				this.recipientChannel = recipientChannel;
				this.reasonCode = reasonCode;
				this.description = description;
			}

			protected override void InnerSerialize(PacketBuffer writer)
			{
				writer.hihor(this.recipientChannel);
				writer.hihor(this.reasonCode);
				writer.mxvof(this.description);
				writer.mxvof("");
			}
		}
	}
}
