using System.Diagnostics;
using System.Threading;
namespace pririvia
{
	using System;
	using Rebex.Net.Protocol;
	using Rebex;
	using Rebex.Security.Cryptography;
	using Rebex.Net;
	using System.Threading.Tasks;

	internal class jmwfn : ihqgd, gquqe, IDisposable, ytzxs
	{
		#region flags

		[Flags]
		private enum SendState
		{
			Open = 1 << 0,
			CloseSent = 1 << 1,
			EofSent = 1 << 2,
			ExitStatusSent = 1 << 3
		}

		#endregion
		#region fields

		const int Disposed = 1;
		const int NotDisposed = 0;

		private int disposeState;
		private readonly int localChannelId;
		private readonly int remoteChannelId;
		private readonly CleanupHelper sendLock;
		private readonly znmca<ChannelPacket> packetPool;
		private readonly gnbbi session;
		private readonly keirv subsystemFactory;
		private readonly DateTime createdAt;
		private readonly uint maxPacketSize;
		private long localWindowSize;
		private long remoteWindowSize;
		private long bytesReceived;
		private long bytesSent;
		private const int PacketPoolSize = 5;
		private drvnp state;
		private nqusj subsystem;
		private string terminalType;
		private int terminalColumns, terminalRows;
		private TaskSource<bool> pendingRequest;
		private readonly TaskSource<SshChannelExitStatus> exitStatusSource;
		private readonly TaskSource<VoidResult> shutdownSource;
		private readonly geqca remoteWindowAvailable;
		private SshChannelExitStatus receivedExitStatus;
		private SendState sendState;

		private const string CloseAlreadySentMessage = "Send channel is closed. Close message already sent.";
		private const string ExitStatusAlreadySentMessage = "Unexpected packet. Process exit packet already sent. Expected Eof or Close packet.";
		private const string EofAlreadySentMessage = "Send channel is closed. Eof message already sent.";

		private readonly object syncRoot = new object();

		#endregion

		#region accessors

		/// <summary> <para>Channel identifier.</para>
		/// <para>The local identifier of this channel.</para></summary>
		public int zucbh { get { return this.localChannelId; } }

		/// <summary> <para>Remote channel identifier.</para>
		/// <para>The remote identifier of this channel.</para></summary>
		public int goudg { get { return this.remoteChannelId; } }

		/// <summary> Gets information on whether there is an active <see cref="nqusj"/> attached to the current <see cref="jmwfn"/> instance. </summary>
		public bool rlpvx => this.subsystem != null;

		/// <summary> Gets a <see cref="Task{T}" /> representing the exit status of a remote command executed using an SSH application protocol sub-system. </summary>
		public Task<SshChannelExitStatus> ewimg { get { return this.exitStatusSource.Task; } }

		/// <summary> Gets a <see cref="Task"/> representing the status of the asynchronous channel shutdown. </summary>
		public Task yoxty { get { return this.shutdownSource.Task; } }

		bool gquqe.hycdu => (this.state & drvnp.znqem) == drvnp.znqem;
		int gquqe.dralv => this.localChannelId;
		string ihqgd.peixx => (this.subsystem == null) ? "none" : this.subsystem.kfhxq;
		nqusj ihqgd.vaztr => this.subsystem;
		DateTime ihqgd.qyrzb => this.createdAt;
		long ihqgd.fwpjy => this.bytesReceived;
		long ihqgd.fwpfw => this.bytesSent;
		string gquqe.smjzk => this.session.smjzk;
		#endregion

		internal jmwfn(gnbbi session, keirv subsystemFactory, sgyyb openMessage, pilzb confirmationMessage, bool isLocallyInitiated)
		{
			this.createdAt = DateTime.Now.ToUniversalTime();
			this.disposeState = 0;
			if (isLocallyInitiated)
			{
				this.remoteChannelId = confirmationMessage.bxqge;
				this.remoteWindowSize = confirmationMessage.dfpjp;
				this.localChannelId = openMessage.kslmw;
				this.localWindowSize = openMessage.eqqdp;
				this.maxPacketSize = Math.Min(32768u, Math.Max(confirmationMessage.wygnz, 256u));
			}
			else
			{
				this.remoteChannelId = openMessage.kslmw;
				this.remoteWindowSize = openMessage.eqqdp;
				this.localChannelId = confirmationMessage.bxqge;
				this.localWindowSize = confirmationMessage.dfpjp;
				this.maxPacketSize = Math.Min(32768u, Math.Max(openMessage.yfbxa, 256u));
			}
			this.sendLock = new CleanupHelper();
			this.packetPool = new znmca<ChannelPacket>(PacketPoolSize, this.CreatePacket);
			this.session = session;
			this.subsystemFactory = subsystemFactory;
			this.exitStatusSource = new TaskSource<SshChannelExitStatus>();
			this.shutdownSource = new TaskSource<VoidResult>();
			this.remoteWindowAvailable = new geqca(this.remoteWindowSize > 0L);
			this.sendState = SendState.Open;
		}

		private class ChannelPacket : Packet
		{
			readonly int recipientChannel;
			xfkga message;
			int dataTypeCode;
			ArraySlice<byte>? data;

			protected override void InnerSerialize(PacketBuffer writer)
			{
				writer.hihor(this.recipientChannel);
				if (this.message != null)
				{
					this.message.ljgen(writer);
				}
				else if (this.data != null)
				{
					if (this.dataTypeCode != -1)
					{
						writer.hihor(this.dataTypeCode);
					}
					var payload = this.data.Value;
					writer.pgreb(payload.Array, payload.Offset, payload.Count);
				}
			}
			public ChannelPacket(int recipientChannel) : base(default(PacketType))
			{
				this.recipientChannel = recipientChannel;
			}
			public void SetMessage(xfkga message)
			{
				this.message = message;
				this.data = null;
				this.MessageType = message.jmdpr;
			}
			public void SetType(PacketType type)
			{
				this.message = null;
				this.data = null;
				MessageType = type;
			}
			public void SetData(int dataTypeCode, byte[] buffer, int offset, int count)
			{
				ArgumentChecks.CheckRange(buffer, offset, count);
				this.SetData(ArrayUtil.AsMemory(buffer, offset, count), dataTypeCode);
			}
			public void SetData(ArraySlice<byte> data, int dataTypeCode)
			{
				this.message = null;
				this.dataTypeCode = dataTypeCode;
				this.data = data;
				this.MessageType = (dataTypeCode == -1) ? PacketType.ChannelData : PacketType.ChannelExtendedData;
			}
			public override bool IsProtected
			{
				get
				{
					if (this.message == null)
					{
						return true;
					}
					lbjep request = this.message as lbjep;
					if (request == null)
					{
						return true;
					}
					return request.ndkyk;
				}
			}
			public override Packet GetClone()
			{
				var copy = new ChannelPacket(this.recipientChannel)
				{
					message = this.message,
					dataTypeCode = this.dataTypeCode,
					MessageType = this.MessageType
				};
				if (this.data != null)
				{
					var buffer = ArrayUtil.AsMemory(new byte[this.data.Value.Count]);
					this.data.Value.CopyTo(buffer);
					copy.data = buffer;
				}
				else
				{
					copy.data = null;
				}
				return copy;
			}
		}

		#region methods

		/// <summary> Starts shutdown of the channel. </summary>
		/// <param name="exitStatus"> Exit status of sub-system execution, or <c>null</c> when none is to be reported. </param>
		/// <returns> Awaitable task, which completes after the shutdown messages have been sent. </returns>
		/// <remarks> If an exit status is specified and the channel has not been shut down, the exit status is sent, followed by an EOF message unless one has already been sent. A close message is sent in any case. Subsequent calls do nothing. </remarks>
		/// <seealso cref="Task"/>
		/// <seealso cref="SshChannelExitStatus"/>
		/// <seealso cref="jmwfn.ewimg"/>
		/// <seealso cref="jmwfn.yoxty"/>
		public async Task bohwq(int? exitStatus)
		{
			bool eofSent;
			bool shutDown;
			lock (this.syncRoot)
			{
				if ((this.state & drvnp.cupti) == drvnp.cupti)
				{
					return;
				}
				eofSent = (this.state & drvnp.lhrfq) == drvnp.lhrfq;
				shutDown = (this.state & drvnp.ayxia) == drvnp.ayxia;
				this.state |= drvnp.cupti;
			}
			if (exitStatus.HasValue && !shutDown)
			{
				await TaskExtensions.ConfigureAwait(this.SendMessageAsync(lbjep.ogzes(exitStatus.Value)), false);
				if (!eofSent)
				{
					await TaskExtensions.ConfigureAwait(this.SendEofAsync(true), false);
				}
			}
			await TaskExtensions.ConfigureAwait(this.SendSimpleMessageAsync(PacketType.ChannelClose), false);
		}

		/// <summary> Sends an EOF message unless one has already been sent. </summary>
		/// <returns> Awaitable task, which completes after the message has been sent. </returns>
		public async Task hnzej()
		{
			await TaskExtensions.ConfigureAwait(this.SendEofAsync(false), false);
		}

		private async Task SendEofAsync(bool force = false)
		{
			lock (this.syncRoot)
			{
				if (!force && (this.state & drvnp.lhrfq) == drvnp.lhrfq)
				{
					return;
				}
				if ((this.state & drvnp.ayxia) == drvnp.ayxia)
				{
					return;
				}
				this.state |= drvnp.lhrfq;
			}
			await TaskExtensions.ConfigureAwait(this.SendSimpleMessageAsync(PacketType.ChannelEof), false);
		}

		#region data-reception

		public async Task<int> drimr(int dataType, byte[] buffer, int offset, int count)
		{
			ArgumentChecks.CheckRange(buffer, offset, count);
			return await TaskExtensions.ConfigureAwait<int>(this.vstis(dataType, ArrayUtil.AsMemory<byte>(buffer, offset, count)), false);
		}

		public async Task<int> oeaao(int dataType, ArraySlice<byte> data, CancellationToken cancellationToken)
		{
			int sent = 0;
			int remaining = data.Count;
			while (!data.IsEmpty)
			{
				int packetSize;
				lock (this.syncRoot)
				{
					if ((this.state & drvnp.ayxia) == drvnp.ayxia)
					{
						if (sent > 0)
						{
							return sent;
						}
						throw new OperationCanceledException();
					}
					if ((this.state & (drvnp.zpsxm | drvnp.lhrfq)) != drvnp.zpsxm)
					{
						throw new SshException(false, SshProblem.bfkcq, "Data cannot be sent in the current channel state.");
					}
					if (this.remoteWindowSize == 0L)
					{
						packetSize = 0;
					}
					else
					{
						packetSize = (int)Math.Min(Math.Min((long)this.maxPacketSize, (long)remaining), this.remoteWindowSize);
						this.session.fuxnm(LogLevel.Debug, "Remote window size decreased from {0} to {1} bytes.", this.remoteWindowSize, this.remoteWindowSize - packetSize);
						this.remoteWindowSize = this.remoteWindowSize - packetSize;
						if (this.remoteWindowSize == 0L)
						{
							this.remoteWindowAvailable.trizk();
						}
					}
				}
				if (packetSize == 0)
				{
					this.session.rdyte(LogLevel.Debug, "Waiting for remote window slot.");
					await TaskExtensions.ConfigureAwait(this.remoteWindowAvailable.rsswz(cancellationToken), false);
					this.session.rdyte(LogLevel.Debug, "Waiting for remote window slot completed.");
					continue;
				}
				this.session.sglbh(LogLevel.Debug, "Preparing 'outgoing' packet. Packet size: {0} bytes.", packetSize);
				var packet = new OutgoingPacket(data.Slice(0, packetSize), dataType);
				await TaskExtensions.ConfigureAwait(this.SendAsync(packet), false);
				sent += packetSize;
				Interlocked.Add(ref this.bytesSent, packetSize);
				data = data.Skip(packetSize);
				remaining -= packetSize;
			}
			return sent;
		}

		public Task<int> hllsr(ArraySlice<byte> data)
		{
			return this.oeaao(-1, data, CancellationToken.None);
		}

		public Task<int> enfto(ArraySlice<byte> data, CancellationToken cancellationToken)
		{
			return this.oeaao(-1, data, cancellationToken);
		}

		public Task<int> vstis(int dataType, ArraySlice<byte> data)
		{
			return this.oeaao(dataType, data, CancellationToken.None);
		}

		public Task<int> jaivf(byte[] buffer, int offset, int count)
		{
			return this.drimr(-1, buffer, offset, count);
		}
		#endregion

		private Task SendSimpleMessageAsync(PacketType type)
		{
			OutgoingPacket packet = new OutgoingPacket(type);
			return this.SendAsync(packet);
		}
		private Task SendMessageAsync(xfkga message)
		{
			OutgoingPacket packet = new OutgoingPacket(message);
			return this.SendAsync(packet);
		}
		private async Task SendAsync(OutgoingPacket packet)
		{
			try
			{
				ChannelPacket channelPacket = null;
				Task sendTask;
				using (await TaskExtensions.ConfigureAwait<IDisposable>(this.sendLock.EnterSurroundedByCleanupAsync(), false))
				{
					if ((this.sendState & SendState.CloseSent) != 0)
					{
						throw new InvalidOperationException(CloseAlreadySentMessage);
					}
					if ((this.sendState & SendState.ExitStatusSent) != 0)
					{
						if (!packet.IsEof())
						{
							if (!packet.IsClose)
							{
								throw new InvalidOperationException(ExitStatusAlreadySentMessage);
							}
						}
					}
					if ((this.sendState & SendState.EofSent) != 0)
					{
						if (!packet.IsClose)
						{
							if (!packet.IsExitStatus)
							{
								throw new InvalidOperationException(EofAlreadySentMessage);
							}
						}
					}
					if (packet.IsExitStatus)
					{
						this.sendState |= SendState.ExitStatusSent;
					}
					if (packet.IsEof())
					{
						this.sendState |= SendState.EofSent;
					}
					if (packet.IsClose)
					{
						this.sendState |= SendState.CloseSent;
					}
					if (packet.RawPacket != null)
					{
						sendTask = this.session.fcsrj(packet.RawPacket);
					}
					else
					{
						channelPacket = this.packetPool.ojgda();
						packet.ApplyTo(channelPacket);
						sendTask = this.session.fcsrj(channelPacket);
					}
				}
				await TaskExtensions.ConfigureAwait(sendTask, false);
				if (channelPacket != null)
				{
					this.packetPool.kqaec(channelPacket);
				}
			}
			catch (SshException ex)
			{
				if (!ex.xrixz)
				{
					if (ex.Message == "Could not send data. (Send) channel is invalid/disposed.")
					{
						if (packet.IsClose)
						{
							this.session.rdyte(LogLevel.Info, "SSH channel has already stopped.");
						}
						else
						{
							this.session.rdyte(LogLevel.Info, "Error while sending packet. The SSH channel has already stopped.");
						}
					}
					else
					{
						this.session.sglbh(LogLevel.Error, "Error while sending packet. {0}", ex);
					}
					ex.cjdgr();
				}
				throw;
			}
			catch (Exception ex)
			{
				this.session.sglbh(LogLevel.Error, "Error while sending packet: {0}", ex);
				throw;
			}
		}
		private async Task ProcessDataAsync(PacketStream reader, int length)
		{
			ArraySlice<byte> data;
			var buffer = reader.dxzmm();
			data = buffer.Slice(reader.nkkoq, length);
			reader.ijcdu();
			await TaskExtensions.ConfigureAwait(this.subsystem.gasts(data), false);
			await TaskExtensions.ConfigureAwait(this.AdjustLocalWindowAsync(), false);
		}
		public async Task iawwb()
		{
			await TaskExtensions.ConfigureAwait(this.AdjustLocalWindowAsync(), false);
		}
		private Task AdjustLocalWindowAsync()
		{
			uint increment = 0u;
			long windowSize;
			lock (this.syncRoot)
			{
				windowSize = this.localWindowSize;
				int maxWindowSize = this.subsystem.eoamk;
				if (maxWindowSize >= windowSize && windowSize < (maxWindowSize / 2))
				{
					increment = (uint)(maxWindowSize - windowSize);
					this.localWindowSize = windowSize = maxWindowSize;
				}
			}
			if (increment > 0)
			{
				this.session.sglbh(LogLevel.Debug, "Adjusting local window size to {0} bytes.", windowSize);
				return this.SendMessageAsync(new syfzc(increment));
			}
			return TaskHelper.ZeroDelay;
		}

		private async Task<bool> StartSubsystemAsync(string subsystemName, string command, bool wantReply)
		{
			lock (this.syncRoot)
			{
				if (this.state != 0)
				{
					return false;
				}
				if (this.subsystem != null)
				{
					return false;
				}
			}
			bool started = false;
			string error = null;
			try
			{
				this.subsystem = this.subsystemFactory.svomk(subsystemName, command, out error);
				if (this.subsystem != null)
				{
					this.subsystem.ciezl(this.terminalType, this.terminalColumns, this.terminalRows);
					await TaskExtensions.ConfigureAwait(this.subsystem.snxts(this, command), false);
					started = true;
				}
			}
			catch (Exception ex)
			{
				error = ex.ToString();
			}
			if (!started)
			{
				var name = subsystemName ?? ((command == null) ? "shell" : "exec");
				this.session.fuxnm(LogLevel.Error, "Error while initializing subsystem '{0}': {1}", name, error);
				if (wantReply)
				{
					await TaskExtensions.ConfigureAwait(this.SendSimpleMessageAsync(PacketType.ChannelFailure), false);
				}
				return false;
			}
			if (wantReply)
			{
				await TaskExtensions.ConfigureAwait(this.SendSimpleMessageAsync(PacketType.ChannelSuccess), false);
			}
			lock (this.syncRoot)
			{
				this.state |= drvnp.zpsxm;
			}
			await TaskExtensions.ConfigureAwait(this.subsystem.jzcye(), false);
			await TaskExtensions.ConfigureAwait(this.subsystem.ounfs, false);
			await TaskExtensions.ConfigureAwait(this.AdjustLocalWindowAsync(), false);
			return true;
		}
		/// <summary> Attaches a sub-system to the channel and starts it. </summary>
		/// <param name="subsystem"> The <see cref="nqusj"/> instance which handles the channel on the local endpoint. </param>
		/// <returns> Awaitable task which completes after the sub-system has been started. Its result is <c>false</c> if the channel is not in its initial state or a sub-system is already attached. </returns>
		/// <exception cref="T:System.ArgumentNullException">The <paramref name="subsystem" /> argument is <c>null</c></exception>
		internal async Task<bool> dkvmd(nqusj subsystem)
		{
			if (subsystem == null)
			{
				throw new ArgumentNullException(nameof(subsystem));
			}
			lock (this.syncRoot)
			{
				if (this.state != 0)
				{
					return false;
				}
				if (this.subsystem != null)
				{
					return false;
				}
				this.subsystem = subsystem;
				this.state |= drvnp.zpsxm;
			}
			try
			{
				await TaskExtensions.ConfigureAwait(this.subsystem.snxts(this, null), false);
				await TaskExtensions.ConfigureAwait(this.subsystem.jzcye(), false);
				await TaskExtensions.ConfigureAwait(this.subsystem.ounfs, false);
				await TaskExtensions.ConfigureAwait(this.AdjustLocalWindowAsync(), false);
			}
			catch (Exception ex)
			{
				this.state = this.state & ~drvnp.zpsxm;
				this.session.sglbh(LogLevel.Error, "An error occured while initializing subsystem: {0}", ex);
				throw;
			}
			return true;
		}
		internal void atmty(nqusj subsystem)
		{
			if (subsystem == null)
			{
				throw new ArgumentNullException(nameof(subsystem));
			}
			lock (this.syncRoot)
			{
				if (this.state != 0)
				{
					throw new InvalidOperationException("Invalid state.");
				}
				if (this.subsystem != null)
				{
					throw new InvalidOperationException("Subsystem already started.");
				}
				this.subsystem = subsystem;
				this.state |= drvnp.zpsxm;
			}
		}
		internal Task wicln(PacketType messageType, PacketStream reader, int packetNumber)
		{
			if ((this.state & drvnp.ayxia) == drvnp.ayxia)
			{
				throw new SshException(true, SshProblem.bfkcq, "Received packet in an unsuitable channel state.");
			}
			switch (messageType)
			{
				case PacketType.ChannelWindowAdjust:
					{
						uint increment = reader.ReadUInt32();
						long windowSize;
						lock (this.syncRoot)
						{
							this.remoteWindowSize += increment;
							this.session.sglbh(LogLevel.Debug, "Adjusting remote window size to {0} bytes.", this.remoteWindowSize);
							if (this.remoteWindowSize > 0xffffffffL)
							{
								throw new SshException(true, SshProblem.PacketParseError, "Remote window size overflow.");
							}
							windowSize = this.remoteWindowSize;
						}
						if (windowSize > 0)
						{
							this.remoteWindowAvailable.spxtt();
						}
						return TaskHelper.ZeroDelay;
					}
				case PacketType.ChannelData:
				case PacketType.ChannelExtendedData:
					{
						int length = reader.nbtge();
						if (length == 0)
						{
							return TaskHelper.ZeroDelay;
						}
						lock (this.syncRoot)
						{
							if ((this.state & (drvnp.zpsxm | drvnp.abqrr)) != drvnp.zpsxm)
							{
								throw new SshException(true, SshProblem.PacketParseError, "Received data in an unsuitable channel state.");
							}
							long windowSize = this.localWindowSize;
							if (length > this.localWindowSize)
							{
								throw new SshException(true, SshProblem.PacketParseError, "Received too much data, exceeding the local window size.");
							}
							windowSize -= length;
							this.localWindowSize = windowSize;
							this.bytesReceived += length;
							this.session.sglbh(LogLevel.Debug, "Local window size decreased to {0} bytes.", windowSize);

						}
						var task = this.ProcessDataAsync(reader, length);
						if (!task.IsCompleted || task.IsCanceled || task.IsFaulted)
						{
							return task;
						}
						return TaskHelper.ZeroDelay;
					}
				case PacketType.ChannelEof:
					bool noSubsystemOnEof;
					lock (this.syncRoot)
					{
						if ((this.state & drvnp.abqrr) == drvnp.abqrr)
						{
							throw new SshException(true, SshProblem.PacketParseError, "Received EOF in an unsuitable channel state.");
						}
						this.state |= drvnp.abqrr;
						noSubsystemOnEof = this.subsystem == null;
					}
					if (noSubsystemOnEof)
					{
						return TaskExtensions.AsPlainTask(this.bohwq(null));
					}
					return TaskExtensions.AsPlainTask(this.subsystem.ylxyd());
				case PacketType.ChannelClose:
					bool noSubsystemOnClose;
					lock (this.syncRoot)
					{
						if ((this.state & drvnp.znqem) == drvnp.znqem)
						{
							throw new SshException(true, SshProblem.PacketParseError, "Received 'Close channel' message in an unsuitable channel state.");
						}
						this.state |= drvnp.znqem;
						noSubsystemOnClose = this.subsystem == null;
					}
					this.exitStatusSource.TrySetResult(this.receivedExitStatus);
					if (noSubsystemOnClose)
					{
						return TaskExtensions.AsPlainTask(this.bohwq(null));
					}
					if (this.subsystem.oyoki.IsCompleted)
						return TaskHelper.ZeroDelay;
					return TaskExtensions.AsPlainTask(this.subsystem.gevdi());

				case PacketType.ChannelRequest:
					return this.ProcessRequestAsync(reader);
				case PacketType.ChannelSuccess:
				case PacketType.ChannelFailure:
					TaskSource<bool> request;
					lock (this.syncRoot)
					{
						request = this.pendingRequest;
						if (request == null)
						{
							throw new SshException(true, SshProblem.PacketParseError, "Unexpected packet received.");
						}
						this.pendingRequest = null;
					}
					request.imgfp(messageType == PacketType.ChannelSuccess);
					return TaskHelper.ZeroDelay;

				default:
					return this.SendAsync(new OutgoingPacket(new MSG_UNIMPLEMENTED(packetNumber)));
			}
		}
		private async Task ProcessRequestAsync(PacketStream reader)
		{
			var request = new lbjep(reader);
			this.session.fuxnm(LogLevel.Debug, "Received SSH_MSG_CHANNEL_REQUEST: {0}('{1}').", request.pgvad, request.cjkkr);
			bool mayWantReply = true;
			switch (request.pgvad)
			{
				case "shell":
					if (await TaskExtensions.ConfigureAwait<bool>(this.StartSubsystemAsync(null, null, request.ndkyk), false))
					{
						return;
					}
					break;
				case "exec":
					if (await TaskExtensions.ConfigureAwait<bool>(this.StartSubsystemAsync(null, request.cjkkr, request.ndkyk), false))
					{
						return;
					}
					break;
				case "subsystem":
					if (await TaskExtensions.ConfigureAwait<bool>(this.StartSubsystemAsync(request.cjkkr, null, request.ndkyk), false))
					{
						return;
					}
					break;
				case "pty-req":
					if (this.subsystem != null || !this.SetTerminalSize(request))
					{
						break;
					}
					this.terminalType = request.cjkkr;
					if (request.ndkyk)
					{
						await TaskExtensions.ConfigureAwait(this.SendSimpleMessageAsync(PacketType.ChannelSuccess), false);
					}
					return;
				case "window-change":
					if (this.terminalType == null || !this.SetTerminalSize(request))
					{
						break;
					}
					if (this.subsystem != null)
					{
						this.subsystem.ciezl(this.terminalType, this.terminalColumns, this.terminalRows);
					}
					mayWantReply = false;
					break;
				case "exit-status":
					if (this.receivedExitStatus == null)
					{
						this.receivedExitStatus = new SshChannelExitStatus(request.jiieq);
					}
					mayWantReply = false;
					break;
				case "exit-signal":
					if (this.receivedExitStatus == null)
					{
						this.receivedExitStatus = new SshChannelExitStatus(request.itmgb, request.tdmau, request.puxsg);
					}
					mayWantReply = false;
					break;
				case "signal":
					mayWantReply = false;
					break;
			}
			if (request.ndkyk)
			{
				if (!mayWantReply)
				{
					this.session.sglbh(LogLevel.Debug, "Received {0} with wrong want-reply.", request.pgvad);
				}
				await TaskExtensions.ConfigureAwait(this.SendSimpleMessageAsync(PacketType.ChannelFailure), false);
			}
		}

		private bool SetTerminalSize(lbjep request)
		{
			var rows = request.depsh;
			var columns = request.pblvq;
			if ((rows < 0) || (rows > 1024) || (columns < 0) || (columns > 1024))
			{
				return false;
			}
			this.terminalRows = (rows > 1) ? rows : 24 + 1;
			this.terminalColumns = (columns > 1) ? columns : 79 + 1;
			return true;
		}
		internal void hncyj()
		{
			TaskExtensions.WaitAndUnwrap(this.ewjyr());
		}
		
		internal async Task ewjyr()
		{
			try
			{
				try
				{
					bool alreadyShutDown = false;
					lock (this.syncRoot)
					{
						if ((this.state & drvnp.ayxia) == drvnp.ayxia)
						{
							alreadyShutDown = true;
						}
						else
						{
							this.state |= drvnp.ayxia;
							if (this.subsystem == null)
							{
								return;
							}
						}
					}
					this.remoteWindowAvailable.spxtt();
					if (alreadyShutDown)
					{
						await TaskExtensions.ConfigureAwait<VoidResult>(this.shutdownSource.Task, false);
						return;
					}
					TaskSource<bool> request = this.pendingRequest;
					if (request != null)
					{
						this.pendingRequest = null;
						request.TrySetCanceled();
					}
					if (!this.subsystem.oyoki.IsCompleted)
					{
						await TaskExtensions.ConfigureAwait(this.subsystem.gevdi(), false);
					}
				}
				catch (Exception ex)
				{
					this.session.fuxnm(LogLevel.Verbose, "Unexpected exception in Channel '{0}' Shutdown method: {1}", this.zucbh, ex);
				}
			}
			finally
			{
				this.shutdownSource.TrySetResult(VoidResult.tayck);
			}
		}
		public void Dispose()
		{
			Interlocked.Increment(ref this.disposeState);
			this.dtihd(true);
			GC.SuppressFinalize(this);
		}
		protected virtual void dtihd(bool disposing)
		{
			if (disposing)
			{
				TaskExtensions.WaitAndUnwrap(TaskExtensions.AsTask(this.biuub()));
			}
		}
		public async Task DisposeAsync()
		{
			Interlocked.Increment(ref this.disposeState);
			await TaskExtensions.ConfigureAwait(this.biuub(), false);
			this.dtihd(false);
			GC.SuppressFinalize(this);
		}
		protected virtual async Task biuub()
		{
			await TaskExtensions.ConfigureAwait(this.ewjyr(), false);
			if (this.subsystem != null)
			{
				await TaskExtensions.ConfigureAwait(this.subsystem.DisposeAsync(), false);
			}
			this.remoteWindowAvailable.Dispose();
			this.packetPool.Dispose();
			this.sendLock.Dispose();
		}

		[Conditional("DEBUG")]
		protected void bcucx()
		{
			if (this.disposeState >= Disposed)
			{
				throw new ObjectDisposedException("Channel");
			}
		}
		#endregion

		private ChannelPacket CreatePacket()
		{
			return new ChannelPacket(this.remoteChannelId);
		}

		private struct OutgoingPacket
		{
			[ommug]
			public readonly MSG_UNIMPLEMENTED RawPacket;
			[ommug]
			public readonly PacketType? Type;
			[ommug]
			public xfkga Message;
			[ommug]
			public ArraySlice<byte> Data;
			[ommug]
			public readonly int DataTypeCode;
			public OutgoingPacket(xfkga message)
			{
				this = default(OutgoingPacket);
				this.Message = message;
				this.Type = message.jmdpr;
			}
			public OutgoingPacket(PacketType type)
			{
				this = default(OutgoingPacket);
				this.Type = type;
			}
			public OutgoingPacket(ArraySlice<byte> data, int dataTypeCode)
			{
				this = default(OutgoingPacket);
				this.Data = data;
				this.DataTypeCode = dataTypeCode;
			}
			public OutgoingPacket(MSG_UNIMPLEMENTED rawPacket)
			{
				this = default(OutgoingPacket);
				this.RawPacket = rawPacket;
			}
			public bool IsExitStatus => this.Type == PacketType.ChannelRequest && this.Message != null && ((lbjep)this.Message).pgvad == "exit-status";
			public bool IsClose => this.Type == PacketType.ChannelClose;
			public bool IsEof() => this.Type == PacketType.ChannelEof;
			public void ApplyTo(ChannelPacket packet)
			{
				if (this.Message != null)
				{
					packet.SetMessage(this.Message);
					return;
				}
				if (this.Type != null)
				{
					packet.SetType(this.Type.Value);
					return;
				}
				packet.SetData(this.Data, this.DataTypeCode);
			}
		}
	}
}
