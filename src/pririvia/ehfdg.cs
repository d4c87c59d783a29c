using System;
using System.Threading;
using System.Threading.Tasks;
using Rebex;

namespace pririvia
{
	/// <summary>
	/// The TLS 1.3 dataflow channel of a connection: runs its receive, send and handshake
	/// operations through the nodes kbbwr built, one receive and one send at a time, and hands the
	/// handshake results to the handshake controller.
	/// </summary>
	internal class ehfdg : naxcm
	{
		private const string ChannelName = "TlsDataFlowChannel";

		private readonly SemaphoreSlim receiveLock = new SemaphoreSlim(1, 1);

		private readonly SemaphoreSlim sendLock = new SemaphoreSlim(1, 1);

		private readonly yqxla settings;

		private ecrlp handlers;

		public ehfdg(yqxla tlsDataFlowChannelData) : base(tlsDataFlowChannelData)
		{
			this.settings = tlsDataFlowChannelData;
		}

		/// <summary>
		/// Feeds a handshake message of this end (the start of the handshake, a KeyUpdate or a
		/// NewSessionTicket to send) to the handshake states; until the handshake ends, goes on
		/// reading the peer's handshake records.
		/// </summary>
		public Func<Tls13Result<Tls13HandshakeMessage>, DataflowContext, Task<int>> svtfj
		{
			get { return this.SendHandshakeMessageAsync; }
		}

		/// <summary>
		/// Connects the channel to its nodes and its handshake controller.
		/// </summary>
		public void avwpg(ecrlp channelHandlers)
		{
			if (channelHandlers == null)
			{
				throw new ArgumentNullException("channelHandlers");
			}
			this.handlers = channelHandlers;
		}

		public override string gmkam
		{
			get { return ChannelName; }
		}

		protected override bool zeolf
		{
			get { return true; }
		}

		public override Task<int> kcdcu()
		{
			return Task.FromResult(this.bqrxv());
		}

		protected override async Task<int> qdhsb(itgee item, TaskSource<int> itemCompletion, ftjoc flowMode)
		{
			await item.tghpu(this).ConfigureAwait(false);
			return await itemCompletion.Task.ConfigureAwait(false);
		}

		protected override Task<int> saxcp(ArraySlice<byte> buffer, ftjoc flowMode, CancellationToken cancellationToken, TimeSpan timeout)
		{
			Task<int> receive = this.ReceiveCoreAsync(buffer, cancellationToken, timeout);
			return timeout == Timeout.InfiniteTimeSpan ? receive : TaskTimeout.TimeoutAfter<int>(receive, timeout);
		}

		private async Task<int> ReceiveCoreAsync(ArraySlice<byte> buffer, CancellationToken cancellationToken, TimeSpan timeout)
		{
			await this.receiveLock.WaitAsync(cancellationToken).ConfigureAwait(false);
			try
			{
				TaskSource<int> completion = new TaskSource<int>();
				naxcm.crlzu next = this.oheon(buffer, this.yosur, completion, cancellationToken, timeout);
				while (next.jkbnv != null)
				{
					await this.ixkxo(next.jkbnv, next.yymuk).ConfigureAwait(false);
					if (completion.Task.IsCompleted)
					{
						break;
					}
					next = this.oheon(buffer, this.yosur, completion, cancellationToken, timeout);
				}
				if (next.jkbnv == null && !completion.Task.IsCompleted)
				{
					return next.dymbz;
				}
				return await completion.Task.ConfigureAwait(false);
			}
			finally
			{
				this.receiveLock.Release();
			}
		}

		protected override async Task<int> jqunu(zdajc sendDataInfo, Optional<KeyScheduleResult> currentOptions, Optional<KeyScheduleResult> nextOptions, bool flag)
		{
			await this.sendLock.WaitAsync().ConfigureAwait(false);
			try
			{
				// handshake messages and ChangeCipherSpec go under the keys they name (none: plaintext),
				// application data and alerts under the keys in use
				Optional<KeyScheduleResult> keys = currentOptions;
				if (keys.IsEmpty && (sendDataInfo.wbjoj == ContentType.ApplicationData || sendDataInfo.wbjoj == ContentType.Alert))
				{
					keys = this.yosur;
				}
				TaskSource<int> completion = new TaskSource<int>();
				naxcm.cowbb send = this.ygeri(sendDataInfo, keys, completion, CancellationToken.None);
				Task run = this.sajtr((Tls13Result<qrwuv>)send.tgjzz, send.xoyhc);
				this.rehzw.xteme = run;
				await run.ConfigureAwait(false);
				int sent = await completion.Task.ConfigureAwait(false);
				if (flag && sendDataInfo.wbjoj == ContentType.Alert)
				{
					// close_notify was written
					this.vvoiz.mzitt.TrySetResult(sent);
				}
				if (nextOptions.HasValue)
				{
					await this.ylyvt(nextOptions).ConfigureAwait(false);
				}
				return sent;
			}
			finally
			{
				this.sendLock.Release();
			}
		}

		protected override async Task<int> sajtr(Tls13Result<qrwuv> operation, DataflowContext context)
		{
			Tls13Result<itgee> result = await this.handlers.bzgky(operation, context).ConfigureAwait(false);
			await this.oqcwm(result, context).ConfigureAwait(false);
			return 0;
		}

		protected override async Task<int> ixkxo(Tls13Result<ftqrp> operation, DataflowContext context)
		{
			Tls13Result<itgee> result = operation.IsError ? Tls13ResultHelper.rsrod<itgee>(operation.Error) : await this.handlers.ejbqu(operation, context).ConfigureAwait(false);
			qoeut batch = result.IsValue ? result.Value as qoeut : null;
			if (batch != null && batch.jibcn.Count > 0)
			{
				await this.handlers.bidup.gemde(batch, context).ConfigureAwait(false);
			}
			await this.oqcwm(result, context).ConfigureAwait(false);
			return 0;
		}

		protected override Task<Task> yhvmy()
		{
			this.vvoiz.dtkok();
			this.lgnll.Cancel();
			Task pending = this.rehzw.xteme ?? TaskHelper.CompletedTask;
			Task dispose = this.settings.ljdse();
			return Task.FromResult<Task>(Task.WhenAll(pending, dispose));
		}

		protected override ftqrp fscxq(ArraySlice<byte> buffer, Optional<KeyScheduleResult> currentOptions, TaskSource<int> receiveCompletion, CancellationToken cancellationToken, TimeSpan timeout, bool flag)
		{
			return new ftqrp(bfdop.tiglb, buffer, currentOptions, this.fjnxj, this.ptnch(), receiveCompletion, this.ovhyq, cancellationToken, timeout, flag);
		}

		protected override qrwuv bxywn(zdajc sendDataInfo, Optional<KeyScheduleResult> currentOptions, TaskSource<int> sendCompletion, CancellationToken cancellationToken)
		{
			return new qrwuv(sendDataInfo, currentOptions, this.fjnxj, this.ptnch(), sendCompletion, this.ovhyq, cancellationToken);
		}

		private async Task<int> SendHandshakeMessageAsync(Tls13Result<Tls13HandshakeMessage> message, DataflowContext context)
		{
			Tls13Result<mroem> processed;
			itgee response;
			// during the handshake this end's messages take turns with the peer's records; afterwards
			// (a NewSessionTicket or KeyUpdate to send) they must not wait for a pending receive
			bool exclusive = !this.handlers.bidup.otqgi.IsCompleted;
			if (exclusive)
			{
				await this.receiveLock.WaitAsync().ConfigureAwait(false);
			}
			try
			{
				processed = await this.handlers.kwfod(message, context).ConfigureAwait(false);
				response = processed.IsValue ? processed.Value.izcsc : null;
			}
			finally
			{
				if (exclusive)
				{
					this.receiveLock.Release();
				}
			}

			if (processed.IsError)
			{
				await this.handlers.bidup.gemde(Tls13ResultHelper.rsrod<qoeut>(processed.Error), context).ConfigureAwait(false);
				return -1;
			}
			qoeut batch = response as qoeut;
			if (batch != null && batch.jibcn.Count > 0)
			{
				await this.handlers.bidup.gemde(batch, context).ConfigureAwait(false);
			}

			// read the peer's handshake records until the handshake ends
			Task handshake = this.handlers.bidup.otqgi;
			while (!handshake.IsCompleted)
			{
				await this.receiveLock.WaitAsync().ConfigureAwait(false);
				try
				{
					if (handshake.IsCompleted)
					{
						break;
					}
					ftqrp operation = new ftqrp(bfdop.hqhcf, ArraySlice<byte>.Empty, this.yosur, this.fjnxj, this.ptnch(), new TaskSource<int>(), this.ovhyq, CancellationToken.None, this.hwstd.iroar, true);
					DataflowContext operationContext = this.rcooo(operation);
					Tls13Result<itgee> result = await this.handlers.ejbqu(operation, operationContext).ConfigureAwait(false);
					if (result.IsError)
					{
						// the channel ends the operation first (a downgrade waits for it)
						await this.oqcwm(result, operationContext).ConfigureAwait(false);
						await this.handlers.bidup.gemde(Tls13ResultHelper.rsrod<qoeut>(result.Error), operationContext).ConfigureAwait(false);
						if (!handshake.IsCompleted && !zupzv.eoeof(result.Error))
						{
							throw zupzv.qhnlz(result.Error, operation);
						}
						break;
					}
					batch = result.Value as qoeut;
					if (batch != null && batch.jibcn.Count > 0)
					{
						await this.handlers.bidup.gemde(batch, operationContext).ConfigureAwait(false);
					}
					operationContext.uwuak();
				}
				finally
				{
					this.receiveLock.Release();
				}
			}
			return 0;
		}

		/// <summary>
		/// The handshake controller and the nodes of the channel.
		/// </summary>
		internal class ecrlp
		{
			public ecrlp(wbkzq handshakeController, Func<Tls13Result<ftqrp>, DataflowContext, Task<Tls13Result<itgee>>> handshakeMessageHandler, Func<Tls13Result<qrwuv>, DataflowContext, Task<Tls13Result<itgee>>> outgoingMessageHandler, Func<Tls13Result<Tls13HandshakeMessage>, DataflowContext, Task<Tls13Result<mroem>>> recordHandler)
			{
				if (handshakeController == null)
				{
					throw new ArgumentNullException("handshakeController");
				}
				this.bidup = handshakeController;
				this.ejbqu = handshakeMessageHandler;
				this.bzgky = outgoingMessageHandler;
				this.kwfod = recordHandler;
			}

			/// <summary>
			/// The handshake controller.
			/// </summary>
			public wbkzq bidup { get; private set; }

			/// <summary>
			/// Reads records for a receive operation and gives its response.
			/// </summary>
			public Func<Tls13Result<ftqrp>, DataflowContext, Task<Tls13Result<itgee>>> ejbqu { get; private set; }

			/// <summary>
			/// Writes the records of a send operation.
			/// </summary>
			public Func<Tls13Result<qrwuv>, DataflowContext, Task<Tls13Result<itgee>>> bzgky { get; private set; }

			/// <summary>
			/// Runs a handshake message of this end through the handshake states.
			/// </summary>
			public Func<Tls13Result<Tls13HandshakeMessage>, DataflowContext, Task<Tls13Result<mroem>>> kwfod { get; private set; }
		}
	}
}
