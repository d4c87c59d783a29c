/*
 * An abstract base for a TLS 1.3 data-flow channel. Public receive, send and shutdown calls go
 * through state checks and then into abstract members (saxcp, jqunu, qdhsb) that subclasses
 * implement. Those members build receive operations (fscxq) and send operations (bxywn). Each
 * operation stays in activeOperations from wsgur until yyutm. Incoming results come back through
 * qdzah, duyyk, gbieg and oqcwm, which complete operations with a byte count or a negative code.
 * Application data that a read cannot take yet is held in pendingData and receivedQueue, and nfvmi
 * copies it out on later reads. Any failure passes through jrwtu and edxms, which invalidate the
 * state, cancel dataFlowCts, move live operations to abandonedOperations and call the error
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Rebex;
using Rebex.Net.Tls13;
using Rebex.Net.Tls13.Compatibility;

namespace pririvia
{

    internal abstract class naxcm : uiixp, ISocketChannel, ervld, dttlb, IDisposable, ytzxs, afufr, iiwgt, vmgjl
    {

        /// <summary>
        /// Same text as the exception ygeri throws when a send of content type xgrru or lcxqf
        /// carries no bytes.
        /// </summary>
        public const string lqfjc = "Send operation failed. Data for handshake message/alert should not be empty.";

        /// <summary>
        /// Message passed to state.vjobd by the DEBUG-only check pzazc.
        /// </summary>
        private static readonly string DisposedInstanceMessage = StringUtil.Format("TLS 1.3: Cannot access a disposed instance ({0}).", "TlsDataFlowChannelBase");

        public const int tkmeg = 3;

        /// <summary>
        /// Alert record built once when the type is initialized; onbef sends this same instance on
        /// each shutdown.
        /// </summary>
        protected static readonly zdajc xkqlp = CreateCloseNotifyData();

        /// <summary>
        /// Exception factory handed to the state checks in twpgk, ieoaa and oheon.
        /// </summary>
        protected static readonly Func<Exception, Exception> isrzu = Tls13Exception.CreateGeneralTls13Exception;

        /// <summary>
        /// Unread remainder of the chunk currently being consumed; nfvmi advances it with Skip as
        /// bytes are copied out.
        /// </summary>
        private ArraySlice<byte> pendingData;

        /// <summary>
        /// Whole chunk that pendingData points into; it is released through vvfyb.cjowx once
        /// pendingData is emptied, or by hfweb.
        /// </summary>
        private ArraySlice<byte> pendingBuffer;

        /// <summary>
        /// Last id handed out by ptnch; starting at -1 makes the first id 0.
        /// </summary>
        private long lastOperationId;

        /// <summary>
        /// Taken from mdxwp of each operation completed in qdzah and passed to fscxq when oheon
        /// starts the next receive.
        /// </summary>
        private bool lastReceiveFlag;

        /// <summary>
        /// Set by ygeri and cleared by oqcwm when an operation with the same knopm finishes; ylyvt
        /// checks it to choose between disposing the old key schedule and calling xutbh.
        /// </summary>
        private qrwuv lastSendOperation;

        /// <summary>
        /// Operations that were still active when ezugs ran; each call appends another snapshot.
        /// </summary>
        private IEnumerable<DataflowRequest> abandonedOperations;

        private readonly vcvlg state;

        private readonly Func<DataflowRequest, DataflowContext> contextFactory;

        /// <summary>
        /// Application-data chunks waiting behind pendingData in arrival order; nfvmi dequeues them
        /// only after pendingData is emptied.
        /// </summary>
        private readonly Queue<ArraySlice<byte>> receivedQueue;

        /// <summary>
        /// Operations registered by wsgur (ygeri, oheon, onbef, norpz) and removed by yyutm in
        /// oqcwm.
        /// </summary>
        private readonly List<bsaeg> activeOperations;

        private readonly htbxx options;

        private readonly int channelId;

        /// <summary>
        /// Cancelled by ezugs when the channel is invalidated; canyb passes it to new operations,
        /// and qnckk links caller tokens to it.
        /// </summary>
        private CancellationTokenSource dataFlowCts;

        /// <summary>
        /// Cancelled at the end of ShutdownAsync, whether or not the shutdown steps succeeded.
        /// </summary>
        private CancellationTokenSource channelCts;

        private Func<DataflowFailure, DataflowContext, Task> errorHandler;

        /// <summary>
        /// Current key schedule for sends; it is None until ylyvt supplies one.
        /// </summary>
        private Optional<KeyScheduleResult> sendOptions;

        private Logger logWriter;

        /// <summary>
        /// ShutdownAsync waits on its xteme before sending the closing alert, and uhhlt attaches it
        /// to a Tls13DowngradeRequiredException.
        /// </summary>
        private ucnbm<Task> completion;

        /// <summary>
        /// Set true by oheon when it starts a receive operation; cleared by asnct and by uhhlt for
        /// tiglb operations.
        /// </summary>
        private bool receivePending;

        public abstract string gmkam
        {
            get;
        }

        protected abstract bool zeolf
        {
            get;
        }

        public abstract Task<int> kcdcu();

        protected abstract Task<int> qdhsb(itgee item, TaskSource<int> itemCompletion, ftjoc flowMode);

        protected abstract Task<int> saxcp(ArraySlice<byte> buffer, ftjoc flowMode, CancellationToken cancellationToken, TimeSpan timeout);

        protected abstract Task<int> jqunu(zdajc sendDataInfo, Optional<KeyScheduleResult> currentOptions, Optional<KeyScheduleResult> nextOptions, bool flag);

        protected abstract Task<int> sajtr(Tls13Result<qrwuv> operation, DataflowContext context);

        protected abstract Task<Task> yhvmy();

        protected abstract ftqrp fscxq(ArraySlice<byte> buffer, Optional<KeyScheduleResult> currentOptions, TaskSource<int> receiveCompletion, CancellationToken cancellationToken, TimeSpan timeout, bool flag);

        protected abstract qrwuv bxywn(zdajc sendDataInfo, Optional<KeyScheduleResult> currentOptions, TaskSource<int> sendCompletion, CancellationToken cancellationToken);

        protected abstract Task<int> ixkxo(Tls13Result<ftqrp> operation, DataflowContext context);

        protected naxcm(yqxla tlsDataFlowChannelData)
        {
            if (tlsDataFlowChannelData == null) { throw new ArgumentNullException("tlsDataFlowChannelData"); }
            this.channelId = tlsDataFlowChannelData.opfwz;
            this.state = new vcvlg();
            // No key schedule until ylyvt installs one.
            this.yosur = Optional<KeyScheduleResult>.None;
            this.frcyj = tlsDataFlowChannelData.xtvxf;
            this.contextFactory = tlsDataFlowChannelData.dnahi;
            this.jxyzw = rnjtp.tiszk<DataflowFailure, DataflowContext>(tlsDataFlowChannelData.zvxmn);
            this.options = tlsDataFlowChannelData.vzesi.vwfif;
            this.receivedQueue = new Queue<ArraySlice<byte>>();
            // Starts out as an already completed task, so a shutdown before any send does not
            // wait.
            this.rehzw = new ucnbm<Task>(TaskHelper.CompletedTask);
            // ptnch adds one before returning, so the first operation id is 0.
            this.lastOperationId = -1L;
            this.activeOperations = new List<bsaeg>();
            this.vnkmy = false;
            this.lgnll = new CancellationTokenSource();
            this.ovhyq = new CancellationTokenSource();
            this.abandonedOperations = Enumerable.Empty<DataflowRequest>();
            // Both slices start empty, so kzvfi reports no buffered data.
            this.pendingData = this.pendingBuffer = ArraySlice<byte>.Empty;
        }

        public int fjnxj
        {
            get
            {
                return this.channelId;
            }
        }

        protected vcvlg vvoiz
        {
            get
            {
                return this.state;
            }
        }

        protected CancellationTokenSource ovhyq
        {
            get
            {
                return this.dataFlowCts;
            }
            private set
            {
                this.dataFlowCts = value;
            }
        }

        public CancellationTokenSource lgnll
        {
            get
            {
                return this.channelCts;
            }
            private set
            {
                this.channelCts = value;
            }
        }

        protected Func<DataflowRequest, DataflowContext> rcooo
        {
            get
            {
                return this.contextFactory;
            }
        }

        protected Queue<ArraySlice<byte>> baxzb
        {
            get
            {
                return this.receivedQueue;
            }
        }

        protected Func<DataflowFailure, DataflowContext, Task> jxyzw
        {
            get
            {
                return this.errorHandler;
            }
            private set
            {
                this.errorHandler = value;
            }
        }

        protected Optional<KeyScheduleResult> yosur
        {
            get
            {
                return this.sendOptions;
            }
            set
            {
                this.sendOptions = value;
            }
        }

        protected Logger frcyj
        {
            get
            {
                return this.logWriter;
            }
            private set
            {
                this.logWriter = value;
            }
        }

        /// <summary>
        /// An empty segment returns zero at once and starts no operation. Otherwise the read runs
        /// in mode mbgyq with the default timeout options.iroar and no caller token.
        /// </summary>
        public virtual Task<int> ReceiveAsync(ArraySegment<byte> data)
        {
            if (data.Count == 0)
            {
                return TaskHelper.ZeroTask;
            }
            return saxcp((ArraySlice<byte>)data, ftjoc.mbgyq, CancellationToken.None, this.options.iroar);
        }

        /// <summary>
        /// Wraps the bytes as content type tnmgc with no key-schedule options. The state check runs
        /// in xmofr before jqunu is called.
        /// </summary>
        public virtual Task<int> SendAsync(ArraySegment<byte> data)
        {
            return xmofr(new zdajc(data, ContentType.tnmgc), Optional<KeyScheduleResult>.None, Optional<KeyScheduleResult>.None, false);
        }

        /// <summary>
        /// When state.xzolw() returns false, the call only waits on state.hosob. Otherwise it waits
        /// for the last send, queues onbef as a work item, then waits on hosob for at most
        /// options.scutk. All errors are logged rather than thrown.
        /// </summary>
        public virtual async Task ShutdownAsync()
        {
            if (!this.state.xzolw())
            {
                await this.state.hosob.ConfigureAwait(false);
                return;
            }
            try
            {
                try
                {
                    this.frcyj.mqlaf(LogLevel.Verbose, "TLS", "TlsDataFlowChannel - awaiting last send task.");
                    try
                    {
                        // A failed earlier send must not stop the shutdown, so its exception is
                        // only logged.
                        await this.rehzw.xteme.ConfigureAwait(false);
                    }
                    catch (Exception ex)
                    {
                        this.frcyj.mqlaf(LogLevel.Verbose, "TLS", ex.ToString());
                    }
                    TaskSource<int> shutdownCompletion = new TaskSource<int>();
                    // Running onbef as a queued item orders the alert with other flow work.
                    // Passing shutdownCompletion as the item's completion makes this await wait
                    // for the result onbef sets.
                    await this.ajvux(async () => await this.onbef(shutdownCompletion).ConfigureAwait(false), shutdownCompletion, ftjoc.mbgyq).ConfigureAwait(false);
                    // Bounds the wait for the peer-side completion by options.scutk; a timeout
                    // lands in the catch below.
                    await TaskTimeout.TimeoutAfter(this.state.hosob, this.options.scutk).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    iegiq.Log(this.frcyj, LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Exception while shutdown: {0}", ex);
                }
            }
            finally
            {
                // Runs on every path, including timeouts and exceptions, so the state is finalized
                // and channelCts is cancelled even when shutdown fails.
                this.state.myaju();
                this.lgnll.Cancel();
            }
        }

        /// <summary>
        /// A read with no target buffer, using the default timeout; kzsdv passes it to saxcp as an
        /// empty slice.
        /// </summary>
        public virtual Task<int> cvade(ftjoc flowMode)
        {
            return kzsdv(flowMode, options.iroar);
        }

        /// <summary>
        /// An empty buffer takes oheon's empty-buffer paths: -255 when data is buffered, otherwise
        /// a new receive operation.
        /// </summary>
        public Task<int> kzsdv(ftjoc flowMode, TimeSpan timeout)
        {
            return saxcp(ArraySlice<byte>.Empty, flowMode, CancellationToken.None, timeout);
        }

        /// <summary>
        /// Completes a pending receive operation from a message the flow delivered. Completion
        /// values are a byte count, -255 when data was queued, 1 or -1 for non-application content,
        /// and -2 when the receive cannot be reissued.
        /// </summary>
        public async Task qdzah(qoeut receivedMessage)
        {
            this.dmtsu();
            if (receivedMessage == null)
            {
                throw new ArgumentNullException("receivedMessage");
            }
            // A message whose tctoe has kind bfdop.lvqhm only completes that operation with -1;
            // nothing is copied.
            if (receivedMessage.tctoe.onvyv == bfdop.lvqhm)
            {
                receivedMessage.tctoe.zpafd(-1);
                return;
            }
            ftqrp operation = receivedMessage.ehjkh;
            // Remembered so that the next receive started by oheon carries the same flag.
            this.lastReceiveFlag = operation.mdxwp;
            Exception error = null;
            try
            {
                this.state.iwkyq = true;
                ArraySlice<byte> data = receivedMessage.rtwpx;
                int received = 0;
                if (receivedMessage.xzknm == ContentType.tnmgc)
                {
                    // Empty application data does not complete the caller. If zeolf is true, a new
                    // receive is issued with the same buffer, completion, token and timeout.
                    // Otherwise the operation ends with -2.
                    if (data.IsEmpty)
                    {
                        this.frcyj.mqlaf(LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Received empty application data.");
                        if (!this.zeolf)
                        {
                            operation.zpafd(-2);
                            return;
                        }
                        naxcm.crlzu next = this.oheon(operation.vopyh, this.yosur, operation.inotm, operation.zdrcs, operation.zxvhm);
                        await this.ixkxo((Tls13Result<ftqrp>)next.jkbnv, next.yymuk).ConfigureAwait(false);
                        return;
                    }
                    // received is still 0 here and data is non-empty, so the data is queued
                    // exactly when operation.rfbjs is set. The -255 result tells the caller that
                    // bytes are waiting rather than copied.
                    if (this.ShouldQueueData(operation, received, data))
                    {
                        received = -255;
                        this.lvquv(data);
                    }
                    else
                    {
                        // Copies as much as fits into the target buffer; any leftover stays in
                        // pendingData or the queue for later reads.
                        received = this.nfvmi(receivedMessage.tctoe.vopyh, data);
                    }
                    operation.ujwwn();
                }
                else
                {
                    // Non-application content yields 1 when fyjhj is set, else -1. When rfbjs is
                    // not set, the receive is reissued instead of completed, just as for empty
                    // application data.
                    received = (operation.fyjhj ? 1 : -1);
                    if (naxcm.IsNotCompleted(operation))
                    {
                        if (!this.zeolf)
                        {
                            operation.zpafd(-2);
                            return;
                        }
                        naxcm.crlzu next = this.oheon(operation.vopyh, this.yosur, operation.inotm, operation.zdrcs, operation.zxvhm);
                        await this.ixkxo((Tls13Result<ftqrp>)next.jkbnv, next.yymuk).ConfigureAwait(false);
                        return;
                    }
                }
                // The result is set before asnct clears vnkmy, so any later read sees the
                // completed operation first.
                operation.zpafd(received);
                await this.asnct().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                error = ex;
            }
            // The operation fails with the raw exception. jrwtu then invalidates the channel and
            // fails the inotm completion with the wrapped form.
            if (error != null)
            {
                operation.Fail(error);
                await this.jrwtu(error, operation.inotm, null).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Completes a send operation with the wrekt count from the message. If completing throws,
        /// the error goes through jrwtu and invalidates the channel.
        /// </summary>
        public async Task duyyk(rmnlk sendMessage)
        {
            this.dmtsu();
            if (sendMessage == null)
            {
                throw new ArgumentNullException("sendMessage");
            }
            qrwuv operation = sendMessage.pgpuk;
            Exception error = null;
            try
            {
                this.state.iwkyq = true;
                operation.zpafd(sendMessage.wrekt);
            }
            catch (Exception ex)
            {
                error = ex;
            }
            if (error != null)
            {
                await this.jrwtu(error, operation.inotm, null).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Runs a queued message's ceaxt. On failure the channel is invalidated with the message's
        /// own context from faeaa(). enbsy is always called afterwards, and its exceptions are
        /// ignored.
        /// </summary>
        public async Task gbieg(wdwwu message)
        {
            this.dmtsu();
            Exception error = null;
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }
            try
            {
                await message.ceaxt().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                error = ex;
            }
            if (error != null)
            {
                await this.jrwtu(error, message.sexfw, message.faeaa()).ConfigureAwait(false);
                // TrySetException has no effect if jrwtu has already failed sexfw with the wrapped
                // exception.
                message.sexfw.TrySetException(error);
            }
            try
            {
                message.enbsy();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The state check runs before the subclass send, so sends on an invalidated channel throw
        /// here instead of creating an operation.
        /// </summary>
        public virtual Task<int> xmofr(zdajc sendDataInfo, Optional<KeyScheduleResult> currentOptions, Optional<KeyScheduleResult> nextOptions, bool flag)
        {
            this.twpgk();
            return this.jqunu(sendDataInfo, currentOptions, nextOptions, flag);
        }

        public Task<int> bzoqp(zdajc sendDataInfo, Optional<KeyScheduleResult> currentOptions, Optional<KeyScheduleResult> nextOptions)
        {
            return xmofr(sendDataInfo, currentOptions, nextOptions, false);
        }

        /// <summary>
        /// Inside a queued mbgyq work item, creates an operation with the next id and dataFlowCts,
        /// builds its context and registers it. The context is returned only after the item has
        /// run.
        /// </summary>
        public virtual async Task<DataflowContext> norpz()
        {
            this.dmtsu();
            DataflowContext context = null;
            await this.wxxpv(delegate
            {
                somve operation = this.canyb();
                context = this.contextFactory(operation);
                this.wsgur(operation);
                return TaskHelper.CompletedTask;
            }, ftjoc.mbgyq).ConfigureAwait(false);
            return context;
        }

        protected ucnbm<Task> rehzw
        {
            get
            {
                return this.completion;
            }
            private set
            {
                this.completion = value;
            }
        }

        protected bool vnkmy
        {
            get
            {
                return this.receivePending;
            }
            set
            {
                this.receivePending = value;
            }
        }

        protected long yufee
        {
            get
            {
                return this.lastOperationId;
            }
            set
            {
                this.lastOperationId = value;
            }
        }

        protected IEnumerable<DataflowRequest> pjssw
        {
            get
            {
                return this.abandonedOperations;
            }
            set
            {
                this.abandonedOperations = value;
            }
        }

        protected htbxx hwstd
        {
            get
            {
                return this.options;
            }
        }

        /// <summary>
        /// Swaps the send key schedule inside a udqgf work item. With no active operations or no
        /// last send, the old schedule's hduza() is disposed at once; otherwise xutbh is called on
        /// the last send operation instead.
        /// </summary>
        public virtual Task ylyvt(Optional<KeyScheduleResult> newOptions)
        {
            return wxxpv(delegate
            {
                if (this.yosur.HasValue)
                {
                    if (this.activeOperations.Count == 0 || this.lastSendOperation == null)
                    {
                        this.yosur.GetValue().hduza().Dispose();
                    }
                    else
                    {
                        this.lastSendOperation.xutbh();
                    }
                }
                this.yosur = newOptions;
                return TaskHelper.CompletedTask;
            }, ftjoc.udqgf);
        }

        public virtual void zgomu()
        {
        }

        /// <summary>
        /// Blocks the calling thread until DisposeAsync finishes or times out.
        /// </summary>
        public void Dispose()
        {
            TaskExtensions.AsTask(DisposeAsync()).Wait();
        }

        /// <summary>
        /// yhvmy yields a task that itself yields the pending work. Each level is bounded by
        /// options.scutk, so the total wait can reach twice that value.
        /// </summary>
        public async Task DisposeAsync()
        {
            Task pendingTask = await TaskTimeout.TimeoutAfter<Task>(this.yhvmy(), this.options.scutk).ConfigureAwait(false);
            await TaskTimeout.TimeoutAfter(pendingTask, this.options.scutk).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends the alert record xkqlp. If state.qkbue is false or inche is not set, no alert is
        /// sent and both completions get -1. Any exception fails both completions.
        /// </summary>
        protected virtual async Task onbef(TaskSource<int> alertCompletion)
        {
            TaskSource<int> stateCompletion = this.state.mzitt;
            try
            {
                if (!this.state.qkbue || !this.state.inche.IsSet)
                {
                    alertCompletion.TrySetResult(-1);
                    stateCompletion.TrySetResult(-1);
                    return;
                }
                // The alert is delivered to sajtr as an error-state result built by khlpk, not as
                // send data.
                Tls13Result<qrwuv> alert = this.khlpk();
                qrwuv operation = this.bxywn(naxcm.xkqlp, Optional<KeyScheduleResult>.None, alertCompletion, CancellationToken.None);
                DataflowContext context = this.contextFactory(operation);
                this.wsgur(operation);
                // When zeolf is false, sajtr is not awaited and the alert completion is set to -1
                // right away through imgfp.
                if (this.zeolf)
                {
                    await this.sajtr(alert, context).ConfigureAwait(false);
                }
                else
                {
                    TaskExtensions.Forget(this.sajtr(alert, context));
                    alertCompletion.imgfp(-1);
                }
            }
            catch (Exception ex)
            {
                alertCompletion.TrySetException(ex);
                stateCompletion.TrySetException(ex);
            }
        }

        /// <summary>
        /// Serializes the alert from CreateCloseNotifyAlert into a pooled PacketStream. The bytes
        /// are taken with dexif() before the using block disposes the stream. The content type
        /// lcxqf matches the check in ygeri, which accepts it here because the data is non-empty.
        /// </summary>
        private static zdajc CreateCloseNotifyData()
        {
            pgucq writer = new pgucq();
            using (PacketStream buffer = lcclm.frcfx.jdilj())
            {
                Tls13Alert alert = CreateCloseNotifyAlert();
                writer.mojwk(alert, buffer);
                return new zdajc((ArraySlice<byte>)buffer.dexif(), ContentType.lcxqf, alert);
            }
        }

        /// <summary>
        /// Wraps the alert in a DataflowFailure so that onbef can pass it to sajtr as an error
        /// result.
        /// </summary>
        protected Tls13Result<qrwuv> khlpk()
        {
            return Tls13ResultHelper.rsrod<qrwuv>(new DataflowFailure(CreateCloseNotifyAlert()));
        }

        /// <summary>
        /// Base behaviour only clears vnkmy; qdzah and uhhlt call it after a receive has been
        /// handled.
        /// </summary>
        protected virtual Task asnct()
        {
            this.vnkmy = false;
            return TaskHelper.CompletedTask;
        }


        /// <summary>
        /// Uses the item's own sexfw as its completion; ajvux below lets the caller supply that
        /// completion instead.
        /// </summary>
        protected virtual Task<int> wxxpv(Func<Task> action, ftjoc flowMode)
        {
            var item = new jxgfx(action);
            return this.qdhsb(item, item.sexfw, flowMode);
        }


        protected virtual Task<int> ajvux(Func<Task> action, TaskSource<int> itemCompletion, ftjoc flowMode)
        {
            return this.qdhsb(new jxgfx(action), itemCompletion, flowMode);
        }

        /// <summary>
        /// Logs the error, invalidates the channel through edxms and returns the error-handler
        /// task. The finally always fails failedCompletion: with the wrapped exception, or with the
        /// original one if wrapping throws.
        /// </summary>
        protected Task jrwtu(Exception exception, TaskSource<int> failedCompletion, DataflowContext context = null)
        {
            Exception reported = exception;
            try
            {
                iegiq.Log(this.frcyj, LogLevel.Verbose, "TLS", "TlsDataFlowChannel - An exception occurred: {0}", exception);
                reported = Tls13Exception.WrapAsTls13Exception(exception);
                return edxms(exception, context);
            }
            finally
            {
                if (failedCompletion != null)
                {
                    failedCompletion.TrySetException(reported);
                }
            }
        }

        /// <summary>
        /// Returns pendingBuffer and every queued chunk to vvfyb.cjowx, emptying receivedQueue.
        /// </summary>
        protected void hfweb()
        {
            vvfyb.cjowx(this.pendingBuffer);
            while (this.receivedQueue.Count > 0)
            {
                vvfyb.cjowx(this.receivedQueue.Dequeue());
            }
        }

        /// <summary>
        /// Invalidation errors are only logged. The finally still records the exception in
        /// state.ynirg and calls myaju before the handler runs. A null context is replaced by
        /// iolih.hhhtf.
        /// </summary>
        protected Task edxms(Exception exception, DataflowContext context)
        {
            try
            {
                this.state.imzew();
                this.ezugs();
            }
            catch (Exception ex)
            {
                iegiq.Log(this.frcyj, LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Exception while invalidating channel: {0}", ex);
            }
            finally
            {
                this.state.ynirg = exception;
                this.state.myaju();
            }
            return this.jxyzw((DataflowFailure)exception, context ?? iolih.hhhtf);
        }

        /// <summary>
        /// Cancels dataFlowCts first so operations using it, or a source linked to it by qnckk, see
        /// the cancellation. ToArray is needed because Concat is lazy, and the list is cleared
        /// right after.
        /// </summary>
        protected virtual void ezugs()
        {
            this.ovhyq.Cancel();
            if (this.activeOperations.Count > 0)
            {
                this.abandonedOperations = this.abandonedOperations.Concat(this.activeOperations.ToArray());
            }
            this.activeOperations.Clear();
        }

        /// <summary>
        /// Counts buffered bytes as the sum of queued chunks plus what is left of pendingData; for
        /// example, chunks of 10 and 5 with 3 bytes pending give 18.
        /// </summary>
        protected int bqrxv()
        {
            return this.receivedQueue.Sum((ArraySlice<byte> segment) => segment.Count) + this.pendingData.Count;
        }

        protected virtual void wsgur(bsaeg operation)
        {
            this.activeOperations.Add(operation);
        }

        protected virtual void yyutm(bsaeg operation)
        {
            this.activeOperations.Remove(operation);
        }

        /// <summary>
        /// Creates an operation with no buffer, the channel id, a fresh id and dataFlowCts; it is
        /// used by norpz.
        /// </summary>
        protected virtual somve canyb()
        {
            return new somve(default(ArraySlice<byte>), this.fjnxj, this.ptnch(), this.ovhyq);
        }

        /// <summary>
        /// Each call returns the previous id plus one: -1 gives 0, then 1, and so on.
        /// </summary>
        protected virtual long ptnch()
        {
            long result = this.lastOperationId + 1L;
            this.lastOperationId = result;
            return result;
        }

        protected virtual void lvquv(ArraySlice<byte> data)
        {
            this.receivedQueue.Enqueue(data);
        }

        /// <summary>
        /// True when any received bytes are waiting, either in pendingData or in the queue.
        /// </summary>
        protected bool kzvfi()
        {
            return !this.pendingData.IsEmpty || this.receivedQueue.Count > 0;
        }

        /// <summary>
        /// Only exceptions thrown while starting the item are wrapped; faults of the returned task
        /// pass through unwrapped.
        /// </summary>
        protected virtual Task qjvlc(itgee item, DataflowContext context)
        {
            try
            {
                return item.tghpu(this);
            }
            catch (Exception ex)
            {
                throw Tls13Exception.CreateGeneralTls13Exception(ex);
            }
        }

        /// <summary>
        /// New data becomes pendingData when nothing is buffered; otherwise it is queued behind
        /// older chunks to keep the order. Example: a 10-byte target, 4 pending bytes and an 8-byte
        /// chunk queued. The loop copies 4, releases that chunk, dequeues the 8-byte chunk, copies
        /// 6 and returns 10, leaving 2 bytes pending. An empty target returns 0 on the first pass.
        /// </summary>
        protected virtual int nfvmi(ArraySlice<byte> target, ArraySlice<byte> data)
        {
            int copied = 0;
            bool hasData = this.kzvfi();
            if (!data.IsEmpty)
            {
                if (!hasData)
                {
                    this.pendingData = this.pendingBuffer = data;
                    hasData = true;
                }
                else
                {
                    this.lvquv(data);
                }
            }
            int requested = target.Count;
            while (hasData)
            {
                if (this.pendingData.IsEmpty)
                {
                    this.pendingData = this.pendingBuffer = this.receivedQueue.Dequeue();
                }
                int chunk = Math.Min(target.Count, this.pendingData.Count);
                this.pendingData.Slice(0, chunk).CopyTo(target);
                copied += chunk;
                this.pendingData = this.pendingData.Skip(chunk);
                if (this.pendingData.IsEmpty)
                {
                    vvfyb.cjowx(this.pendingBuffer);
                    this.pendingBuffer = ArraySlice<byte>.Empty;
                }
                if (requested == copied)
                {
                    return copied;
                }
                // Moves the target past the bytes just written so that the next chunk lands after
                // them.
                target = target.Skip(chunk);
                hasData = this.kzvfi();
            }
            return copied;
        }

        /// <summary>
        /// A caller token that cannot be cancelled reuses dataFlowCts itself. Otherwise a new
        /// linked source is created, which is a different object from both channel-wide sources.
        /// </summary>
        protected static naxcm.ksfnz qnckk(CancellationToken cancellationToken, CancellationTokenSource dataFlowCts)
        {
            CancellationTokenSource linkedCts = dataFlowCts;
            if (cancellationToken.CanBeCanceled)
            {
                linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, dataFlowCts.Token);
            }
            return new naxcm.ksfnz(dataFlowCts, linkedCts);
        }

        /// <summary>
        /// The Conditional attribute removes calls to this check from builds where DEBUG is not
        /// defined.
        /// </summary>
        [Conditional("DEBUG")]
        protected void pzazc()
        {
            this.state.vjobd<naxcm>(DisposedInstanceMessage);
        }

        /// <summary>
        /// Runs the state check before any send operation is created; it is used by xmofr and
        /// ygeri.
        /// </summary>
        protected void twpgk()
        {
            this.state.ngylm(isrzu);
        }

        /// <summary>
        /// Skips the vzpwq state check while bytes are buffered, so data that was already received
        /// can still be handed out.
        /// </summary>
        protected void ieoaa()
        {
            if (this.kzvfi())
            {
                return;
            }
            this.state.vzpwq(isrzu);
        }

        protected virtual void dmtsu()
        {
        }

        /// <summary>
        /// Finishes an operation's result. Errors go to uhhlt and values run through qjvlc, and the
        /// operation is then unregistered. The early return when joksh is false and pctzv is set
        /// still runs the finally that clears lastSendOperation. It skips yyutm and the
        /// token-source disposal.
        /// </summary>
        protected async Task oqcwm(Tls13Result<itgee> result, DataflowContext context)
        {
            bsaeg operation = context.tmvfy as bsaeg;
            Exception error = null;
            try
            {
                try
                {
                    if (!context.joksh && operation.pctzv)
                    {
                        return;
                    }
                    if (result.IsError)
                    {
                        await this.uhhlt(result.Error, operation, context).ConfigureAwait(false);
                    }
                    else
                    {
                        await this.qjvlc(result.Value, context).ConfigureAwait(false);
                        context.uwuak();
                    }
                    this.yyutm(operation);
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            }
            finally
            {
                // Matching by knopm clears lastSendOperation once that send is done, so a later
                // ylyvt can dispose the old key schedule directly.
                if (this.lastSendOperation != null && this.lastSendOperation.knopm == operation.knopm)
                {
                    this.lastSendOperation = null;
                }
            }
            try
            {
                if (error != null)
                {
                    // The channel is invalidated and inotm is failed before the operation itself
                    // is failed.
                    await this.jrwtu(error, operation.inotm, null).ConfigureAwait(false);
                    operation.Fail(error);
                }
            }
            finally
            {
                // Only per-operation sources are disposed; the shared dataFlowCts and channelCts
                // must remain usable.
                if (operation.gwmkt != this.ovhyq && operation.gwmkt != this.lgnll)
                {
                    operation.gwmkt.Dispose();
                }
            }
        }

        /// <summary>
        /// Maps a failure to an outcome. A closure on an hqhcf operation completes with -1. An
        /// eoeof error completes with -3. An iukvz error completes with 0. An nxgav error or a
        /// closure on a tiglb operation is handled locally. Any other error invalidates the
        /// channel.
        /// </summary>
        protected virtual async Task uhhlt(DataflowFailure error, bsaeg operation, DataflowContext context)
        {
            Exception failure = null;
            try
            {
                try
                {
                    iegiq.Log(this.frcyj, LogLevel.Verbose, "TLS", "TlsDataFlowChannel - An exception occurred: {0}", error);
                    Exception channelException = zupzv.qhnlz(error, operation);
                    bool isClosure = zupzv.pqufu(error);
                    // A closure seen by an hqhcf operation is not a failure: the state is updated
                    // with wishc(null) and the operation ends with -1.
                    if (naxcm.IsIgnoredReceiveError(operation, isClosure))
                    {
                        this.state.wishc(null);
                        operation.zpafd(-1);
                        return;
                    }
                    if (zupzv.eoeof(error))
                    {
                        this.state.ynirg = error.nriii;
                        this.state.inche.aenzy();
                        ((Tls13DowngradeRequiredException)channelException).Tls13Completion = (Task)this.rehzw;
                        operation.zpafd(-3);
                        return;
                    }
                    if (zupzv.iukvz(error))
                    {
                        operation.zpafd(0);
                        return;
                    }
                    // The non-short-circuit | makes nxgav run even when isClosure is already true.
                    if (zupzv.nxgav(error, operation) | isClosure)
                    {
                        if (operation.onvyv == bfdop.tiglb)
                        {
                            // On a closure, a tiglb operation also sends the channel's own closing
                            // alert, but only if xzolw() allows it; the operation then completes
                            // with 0.
                            if (isClosure)
                            {
                                this.state.wlssa();
                                TaskSource<int> alertCompletion = new TaskSource<int>();
                                if (this.state.xzolw())
                                {
                                    await this.onbef(alertCompletion).ConfigureAwait(false);
                                }
                                operation.zpafd(0);
                            }
                            else
                            {
                                await this.asnct().ConfigureAwait(false);
                            }
                        }
                    }
                    else
                    {
                        await this.jrwtu(channelException, operation.inotm, context).ConfigureAwait(false);
                    }
                    // Runs on every path that did not return above, including after the operation
                    // was already completed with 0.
                    operation.Fail(channelException);
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
            }
            finally
            {
                // Clears the receive-pending flag for tiglb operations even when the handling
                // above throws.
                if (operation.onvyv == bfdop.tiglb)
                {
                    this.vnkmy = false;
                }
            }
            // A failure during the handling itself invalidates the channel, like any other error
            // in oqcwm.
            if (failure != null)
            {
                await this.jrwtu(failure, operation.inotm, null).ConfigureAwait(false);
                operation.Fail(failure);
            }
        }

        /// <summary>
        /// Decides how a receive starts. With a target buffer and buffered bytes, it copies them
        /// and completes at once with no operation; for example, a 16-byte target with 5 buffered
        /// bytes completes with 5. With an empty buffer and buffered bytes, it reports -255.
        /// Otherwise it registers a new receive operation and returns -1.
        /// </summary>
        protected virtual naxcm.crlzu oheon(ArraySlice<byte> buffer, Optional<KeyScheduleResult> currentOptions, TaskSource<int> receiveCompletion, CancellationToken cancellationToken, TimeSpan timeout)
        {
            this.ieoaa();
            if (!buffer.IsEmpty && this.kzvfi())
            {
                int copied = this.nfvmi(buffer, ArraySlice<byte>.Empty);
                if (receiveCompletion != null)
                {
                    receiveCompletion.TrySetResult(copied);
                }
                return new naxcm.crlzu
                {
                    jkbnv = null,
                    dymbz = copied
                };
            }
            // An empty-buffer read repeats the vzpwq check when vavxr is false, even if ieoaa
            // skipped it.
            if (buffer.IsEmpty && !this.vvoiz.vavxr)
            {
                this.state.vzpwq(isrzu);
            }
            if (buffer.IsEmpty && this.kzvfi())
            {
                if (receiveCompletion != null)
                {
                    receiveCompletion.TrySetResult(-255);
                }
                return new naxcm.crlzu
                {
                    jkbnv = null,
                    dymbz = -255
                };
            }
            ftqrp operation = this.fscxq(buffer, currentOptions, receiveCompletion, cancellationToken, timeout, this.lastReceiveFlag);
            DataflowContext context = this.contextFactory(operation);
            this.wsgur(operation);
            // Marks a receive as outstanding until asnct or uhhlt clears the flag.
            this.vnkmy = true;
            return new naxcm.crlzu
            {
                dymbz = -1,
                jkbnv = operation,
                yymuk = context
            };
        }

        /// <summary>
        /// Builds and registers a send operation. Empty data is refused only for content types
        /// xgrru and lcxqf, so empty application data is allowed. The operation is recorded as
        /// lastSendOperation before its context is created.
        /// </summary>
        protected virtual naxcm.cowbb ygeri(zdajc sendDataInfo, Optional<KeyScheduleResult> currentOptions, TaskSource<int> sendCompletion, CancellationToken cancellationToken)
        {
            this.twpgk();
            if (sendDataInfo == null)
            {
                throw new ArgumentNullException("sendDataInfo");
            }
            ArraySlice<byte> data = sendDataInfo.emdfw;
            if (data.IsEmpty)
            {
                if (sendDataInfo.wbjoj == ContentType.xgrru || sendDataInfo.wbjoj == ContentType.lcxqf)
                {
                    throw new Tls13Exception("Send operation failed. Data for handshake message/alert should not be empty.");
                }
            }
            qrwuv operation = this.bxywn(sendDataInfo, currentOptions, sendCompletion, cancellationToken);
            this.lastSendOperation = operation;
            Tls13ResultHelper.pnsdd<qrwuv>(operation);
            DataflowContext context = this.contextFactory(operation);
            this.wsgur(operation);
            return new naxcm.cowbb
            {
                tgjzz = operation,
                xoyhc = context
            };
        }

        /// <summary>
        /// Runs ezugs as a queued mbgyq work item, so invalidation is ordered with the other items
        /// rather than racing them.
        /// </summary>
        protected async Task zsdet()
        {
            await this.wxxpv(this.InvalidateOperations, ftjoc.mbgyq).ConfigureAwait(false);
        }

        /// <summary>
        /// True only for a closure error on an operation of kind bfdop.hqhcf.
        /// </summary>
        private static bool IsIgnoredReceiveError(DataflowRequest operation, bool isClosure)
        {
            return isClosure && operation.onvyv == bfdop.hqhcf;
        }

        /// <summary>
        /// qdzah calls this with received equal to 0. Data is queued when rfbjs is set and there is
        /// either new data or already buffered data.
        /// </summary>
        private bool ShouldQueueData(DataflowRequest operation, int received, ArraySlice<byte> data)
        {
            return operation.rfbjs && received == 0 && (!data.IsEmpty || this.kzvfi());
        }

        /// <summary>
        /// Returns the negation of operation.rfbjs.
        /// </summary>
        private static bool IsNotCompleted(DataflowRequest operation)
        {
            return !operation.rfbjs;
        }

        private Task InvalidateOperations()
        {
            ezugs();
            return TaskHelper.CompletedTask;
        }

        private static Tls13Alert CreateCloseNotifyAlert()
        {
            return new Tls13Alert(Tls13AlertLevel.mfydd, Tls13AlertDescription.vphxy);
        }

        /// <summary>
        /// Holds dataFlowCts together with the source used for the operation, which is either that
        /// same object or a linked source from qnckk.
        /// </summary>
        protected struct ksfnz
        {
            private CancellationTokenSource dataFlowSource;

            private CancellationTokenSource linkedSource;

            public ksfnz(CancellationTokenSource dataFlowCts, CancellationTokenSource linkedCts)
            {
                // Assigning default first lets the constructor call the property setters, since a
                // struct's fields must be definitely assigned before any member of this is used.
                this = default(naxcm.ksfnz);
                if (dataFlowCts == null) { throw new ArgumentNullException("dataFlowCts"); }
                this.scpjw = linkedCts;
                this.sudrt = dataFlowCts;
            }

            public CancellationTokenSource sudrt
            {
                get
                {
                    return this.dataFlowSource;
                }
                private set
                {
                    this.dataFlowSource = value;
                }
            }

            public CancellationTokenSource scpjw
            {
                get
                {
                    return this.linkedSource;
                }
                private set
                {
                    this.linkedSource = value;
                }
            }
        }

        /// <summary>
        /// The send operation and its context, as returned by ygeri.
        /// </summary>
        protected struct cowbb
        {
            public qrwuv tgjzz;

            public DataflowContext xoyhc;
        }


        /// <summary>
        /// Result of oheon. jkbnv is null when the read was answered from the buffer, in which case
        /// dymbz holds the copied count or -255. When an operation was started, dymbz is -1 and
        /// yymuk holds its context.
        /// </summary>
        protected struct crlzu
        {
            public ftqrp jkbnv;

            public int dymbz;

            public DataflowContext yymuk;
        }
    }
}
