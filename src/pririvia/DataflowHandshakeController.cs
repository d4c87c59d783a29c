/*
 * Runs one TLS 1.3 handshake over a dataflow channel and keeps track of key updates once it is
 * done. rosku installs a single shared completion source and starts DoHandshakeAsync, which sends
 * the role-specific hello through the send delegate. gemde feeds each received transition to
 * ProcessMessageAsync. Before the handshake completes, ProcessMessageAsync passes alerts to
 * HandleAlertAsync and states to HandleMessageAsync. Afterwards it only records the state and arms
 * a record-limit watcher that sends a dntlj message. Disposal sets a flag, waits a bounded time
 * for the handshake, cancels it, and only then marks the object closed.
 */
namespace pririvia
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Rebex;
    using Rebex.Net;
    using Rebex.Net.Tls13;

    internal class DataflowHandshakeController : wbkzq, ytzxs, IDisposable
    {
        public const string dfvez = "Could not start handshake. Handshake dataflow node rejected initial message.";

        public const string ncuzg = "Handshake task is not available. Use method StartHandshakeAsync first!";

        public const string ewbaw = "Handshake failed for unknown reason.";

        public const string xmvwi = "Handshake failed due to: ";

        public const string nllex = "The handshake has timed out.";

        private const string DefaultControllerName = "DataflowHandshakeController";

        /// <summary>
        /// Holds the one completion source for the handshake. xteme stays null until rosku installs
        /// it, and all completions use Try* calls, so the first outcome wins and later ones are
        /// ignored.
        /// </summary>
        private readonly ucnbm<TaskSource<Tls13Result<TlsVersion>>> _initiateHandshake;

        /// <summary>
        /// Sends every outgoing handshake message (hello, the kjcgq.khfnw message and dntlj), each
        /// with a context freshly taken from the channel.
        /// </summary>
        private readonly Func<Tls13Result<Tls13HandshakeMessage>, DataflowContext, Task<int>> _sendMessageAsync;

        private string _controllerName;

        private readonly uiixp _tlsDataFlowChannel;

        /// <summary>
        /// Set only at the very end of uvboe, so members stay usable while disposal is still
        /// waiting on the handshake; vbpzu throws ObjectDisposedException once it is true.
        /// </summary>
        private volatile bool _isClosed;

        /// <summary>
        /// Last state id received, starting at voeog; vkoli reports it,
        /// UpdateHandshakeCompletionFromState maps it to an outcome, and HandleAlertAsync uses it
        /// to decide whether an alert is fatal.
        /// </summary>
        private volatile HandshakeStateId _handshakeStateAfterStart;

        /// <summary>
        /// Countdown used by CheckKeyUpdateThresholdAndReport; null means it has not been seeded
        /// yet or has just fired.
        /// </summary>
        private int? _keyUpdatesWaitForAcknowledgement;

        private readonly ConnectionEnd _endPointRole;

        private readonly lbkas _tlsConnectionInfo;

        /// <summary>
        /// When true, HandleMessageAsync never calls policy.uwuak or the channel's cvade.
        /// </summary>
        private readonly bool _singleKeyUpdateAcbxFix;

        /// <summary>
        /// First qualifying alert stored while the handshake tolerates alerts, so that a later
        /// fatal alert can report both errors together.
        /// </summary>
        private DataflowFailure _lastAlertReceived;

        /// <summary>
        /// The rbyea instance already being watched; it is compared by reference, so repeated
        /// transitions carrying the same instance do not re-arm the watcher.
        /// </summary>
        private rbyea _observedKeyUpdate;

        /// <summary>
        /// Cancels the current record-limit watcher; it is replaced for every newly observed key
        /// update and cancelled on disposal.
        /// </summary>
        private CancellationTokenSource _errorCheckCancellationSource;

        /// <summary>
        /// Task returned by DoHandshakeAsync, which uvboe awaits while disposing.
        /// </summary>
        private Task<Tls13Result<TlsVersion>> _handshakeCompletionSourceTask;

        /// <summary>
        /// Raised at the start of disposal so that messages processed concurrently cancel the
        /// handshake instead of advancing it.
        /// </summary>
        private readonly AtomicFlag _disposalState;

        private readonly htbxx _timeoutInfo;

        public DataflowHandshakeController(uiixp tlsDataFlowChannel, htbxx timeoutInfo, Func<Tls13Result<Tls13HandshakeMessage>, DataflowContext, Task<int>> handshakeMessageNode, ConnectionEnd endPointRole, lbkas tlsConnectionInfo, bool singleKeyUpdateAcbxFix = false)
        {
            if (tlsDataFlowChannel == null)
            {
                throw new ArgumentNullException("tlsDataFlowChannel");
            }

            if (timeoutInfo == null)
            {
                throw new ArgumentNullException("timeoutInfo");
            }

            if (handshakeMessageNode == null)
            {
                throw new ArgumentNullException("handshakeMessageNode");
            }

            if (tlsConnectionInfo == null)
            {
                throw new ArgumentNullException("tlsConnectionInfo");
            }

            // A role is required because DoHandshakeAsync picks the hello message type from it.
            if (endPointRole == default(ConnectionEnd))
            {
                throw new ArgumentException("endPointRole");
            }

            _tlsDataFlowChannel = tlsDataFlowChannel;
            _timeoutInfo = timeoutInfo;
            _sendMessageAsync = handshakeMessageNode;
            _endPointRole = endPointRole;
            _tlsConnectionInfo = tlsConnectionInfo;
            _singleKeyUpdateAcbxFix = singleKeyUpdateAcbxFix;
            _handshakeStateAfterStart = HandshakeStateId.voeog;
            _initiateHandshake = new ucnbm<TaskSource<Tls13Result<TlsVersion>>>();
            _isClosed = false;
            _keyUpdatesWaitForAcknowledgement = null;

            {
                this._lastAlertReceived = null;
                this._observedKeyUpdate = null;
                this._errorCheckCancellationSource = null;
                this._disposalState = new AtomicFlag();
            }
        }

        /// <inheritdoc />
        public virtual Task<HandshakeStateId> vkoli()
        {
            vbpzu();
            // Returns a snapshot of the latest state, already completed; it does not wait for the
            // handshake.
            return TaskExtensions.ToCompletedTask<HandshakeStateId>(_handshakeStateAfterStart);
        }

        /// <inheritdoc />
        public virtual Task<Tls13Result<TlsVersion>> rosku(jlhvt handshakeSettings)
        {
            vbpzu();
            if (handshakeSettings == null)
            {
                throw new ArgumentNullException("handshakeSettings");
            }

            // Fast path: once a source exists, every caller gets the same task and no second
            // handshake starts.
            TaskSource<Tls13Result<TlsVersion>> started = _initiateHandshake.xteme;
            if (started != null)
            {
                return started.Task;
            }

            // The predicate allows installing the new source only while none is present.
            // DoHandshakeAsync starts only when qnray reports success, so concurrent callers share
            // one handshake.
            if (_initiateHandshake.qnray(new TaskSource<Tls13Result<TlsVersion>>(), (current, candidate) => current == null))
            {
                _handshakeCompletionSourceTask = DoHandshakeAsync(handshakeSettings);
            }

            // Reads the source again, because the installed one may belong to a caller that won
            // the race.
            return _initiateHandshake.xteme.Task;
        }

        /// <inheritdoc />
        public async Task gemde(Tls13Result<qoeut> received, DataflowContext policy)
        {
            try
            {
                if (received.IsError)
                {
                    // A failed batch is turned into a failed transition and processed like a
                    // message, so it reaches the same alert and completion logic.
                    await TaskExtensions.ConfigureAwait(ProcessMessageAsync(Tls13ResultHelper.rsrod<HandshakeTransition>(received.Error), policy), false);
                    return;
                }

                qoeut messages = received.Value;
                int count = messages.jibcn.Count;
                // Transitions are processed strictly in order, each awaited before the next,
                // because every one updates the shared state.
                for (int i = 0; i < count; i++)
                {
                    HandshakeTransition message = messages.jibcn[i];
                    await TaskExtensions.ConfigureAwait(ProcessMessageAsync(message, policy), false);
                }

                // Signals tmvfy with -2 only while the handshake is still pending after the whole
                // batch.
                if (!_initiateHandshake.xteme.Task.IsCompleted)
                {
                    policy.tmvfy.zpafd(-2);
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged, fails the handshake task and also fails the request, so
                // neither side is left waiting.
                iegiq.fwcon(policy.rkdhy, LogLevel.Error, "TLS", "An error occurred during handshake:", ex);
                CompleteHandshakeTask(ex);
                policy.tmvfy.Fail(ex);
            }
        }

        /// <inheritdoc />
        public async Task byetq()
        {
            vbpzu();
            // Throws InvalidOperationException if no handshake was started, and otherwise waits
            // for it to finish, rethrowing its failure.
            await TaskExtensions.ConfigureAwait(otqgi, false);
            try
            {
                DataflowContext policy = await TaskExtensions.ConfigureAwait(_tlsDataFlowChannel.norpz(), false);
                await TaskExtensions.ConfigureAwait(_sendMessageAsync.Invoke(Tls13ResultHelper.pnsdd<Tls13HandshakeMessage>(kjcgq.khfnw), policy), false);
                // The send completes before the request's zjdfm task, so both are awaited.
                await TaskExtensions.ConfigureAwait(policy.tmvfy.zjdfm, false);
            }
            catch (Exception ex)
            {
                // The failure is reported through ponpo and then rethrown to the caller.
                ThrowHelper.ponpo("HandshakeController-SendNewSessionTicketAsync method failed", ex);
                throw;
            }
        }

        /// <inheritdoc />
        public async Task DisposeAsync()
        {
            await TaskExtensions.ConfigureAwait(uvboe(), false);
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // Blocks the calling thread until the asynchronous disposal, including its bounded
            // handshake wait, has finished.
            TaskExtensions.AsTask(DisposeAsync()).Wait();
        }

        /// <inheritdoc />
        public string eypgn
        {
            get
            {
                vbpzu();
                return _controllerName ?? DefaultControllerName;
            }

            set
            {
                vbpzu();
                // Rejecting null or empty keeps the getter's fallback to DefaultControllerName
                // meaningful only until a name is set.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException("value");
                }

                _controllerName = value;
            }
        }

        /// <inheritdoc />
        public Task otqgi
        {
            get
            {
                vbpzu();
                var taskNotNull = _initiateHandshake.xteme;
                // rosku has not been called yet, so there is no task to return.
                if (taskNotNull == null)
                {
                    throw new InvalidOperationException(ncuzg);
                }

                return taskNotNull.Task;
            }
        }

        /// <inheritdoc />
        public override string ToString()
        {
            vbpzu();
            return eypgn ?? DefaultControllerName;
        }

        protected virtual void vbpzu()
        {
            if (_isClosed)
            {
                ThrowHelper.ThrowObjectDisposed(GetType());
            }
        }

        protected virtual async Task uvboe()
        {
            // Set before any waiting, so ProcessMessageAsync starts cancelling the handshake right
            // away.
            _disposalState.TrySet();
            CancellationTokenSource errorCheck = _errorCheckCancellationSource;
            if (errorCheck != null)
            {
                // Stops the record-limit watcher so that no key-update message is sent during or
                // after disposal.
                errorCheck.Cancel();
            }

            ucnbm<TaskSource<Tls13Result<TlsVersion>>> initiateHandshake = _initiateHandshake;
            if (initiateHandshake != null)
            {
                TaskSource<Tls13Result<TlsVersion>> completion = initiateHandshake.xteme;
                if (completion != null)
                {
                    try
                    {
                        try
                        {
                            // Gives a pending handshake up to _timeoutInfo.scutk to finish; a
                            // timeout or any handshake failure is swallowed here.
                            await TaskExtensions.ConfigureAwait(TaskTimeout.TimeoutAfter<Tls13Result<TlsVersion>>(_handshakeCompletionSourceTask, _timeoutInfo.scutk), false);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    finally
                    {
                        // Cancels the source if it is still pending; a source that has already
                        // completed keeps its result.
                        completion.TrySetCanceled();
                    }

                    try
                    {
                        // Waits for DoHandshakeAsync itself to end, which it does once the source
                        // is final; its exception is ignored.
                        await TaskExtensions.ConfigureAwait(_handshakeCompletionSourceTask, false);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            _isClosed = true;
        }

        /// <returns>Negotiated TLS version.</returns>
        private async Task<Tls13Result<TlsVersion>> DoHandshakeAsync(jlhvt handshakeSettings)
        {
            try
            {
                DataflowContext policy = await TaskExtensions.ConfigureAwait(_tlsDataFlowChannel.norpz(), false);
                Tls13HandshakeMessage hello;
                // Any role other than txvgr sends wvcwy, and txvgr sends kggoj, both built from
                // the same settings.
                if (_endPointRole != ConnectionEnd.txvgr)
                {
                    hello = new wvcwy(handshakeSettings);
                }
                else
                {
                    hello = new kggoj(handshakeSettings);
                }

                Task<int> sendTask = _sendMessageAsync.Invoke(Tls13ResultHelper.pnsdd<Tls13HandshakeMessage>(hello), policy);
                // Races the send against the handshake outcome, so an alert or disposal that
                // settles the handshake first does not leave this waiting on the send.
                Task first = await TaskExtensions.ConfigureAwait(TaskHelper.WhenAny(sendTask, _initiateHandshake.xteme.Task), false);
                if (first == sendTask)
                {
                    // Awaits the finished send again to surface its exception, which the catch
                    // then turns into a handshake failure.
                    await TaskExtensions.ConfigureAwait(sendTask, false);
                }
            }
            catch (Exception ex)
            {
                CompleteHandshakeTask(ex);
            }

            // The negotiated version always comes from the shared source, which the message
            // handlers complete.
            return await TaskExtensions.ConfigureAwait(_initiateHandshake.xteme.Task, false);
        }

        private async Task ProcessMessageAsync(Tls13Result<HandshakeTransition> message, DataflowContext policy)
        {
            try
            {
                // Transitions that arrive before rosku installed a source are dropped.
                if (_initiateHandshake.xteme == null)
                {
                    return;
                }

                if (_disposalState.IsSet)
                {
                    _initiateHandshake.xteme.TrySetCanceled();
                    return;
                }

                Task<Tls13Result<TlsVersion>> handshakeCompletion = _initiateHandshake.xteme.Task;
                // After completion, transitions only refresh the state and key-update tracking;
                // alerts are no longer handled here.
                if (handshakeCompletion.IsCompleted)
                {
                    if (message.IsValue)
                    {
                        _handshakeStateAfterStart = message.Value.iflct;
                    }

                    ObserveKeyUpdate(message);
                    return;
                }

                // homst routes an alert to HandleAlertAsync and a transition value to
                // HandleMessageAsync.
                await TaskExtensions.ConfigureAwait(message.homst<Task>(alert => HandleAlertAsync(alert, policy.tmvfy), item => HandleMessageAsync(item, policy)), false);
                if (handshakeCompletion.IsCompleted)
                {
                    // If this very transition completed the handshake, it is also checked for a
                    // key update to watch.
                    ObserveKeyUpdate(message);
                }
            }
            catch (Exception ex)
            {
                // Cancellation, for example from disposal, is logged as Info, and any other
                // failure as Error; both fail or cancel the handshake.
                LogLevel level = ex is OperationCanceledException ? LogLevel.Info : LogLevel.Error;
                iegiq.fwcon(policy.rkdhy, level, "TLS", "An error occurred during handshake:", ex);
                CompleteHandshakeTask(ex);
            }
        }

        private void ObserveKeyUpdate(Tls13Result<HandshakeTransition> message)
        {
            // Skips errors, the two states that fail the handshake, and transitions that carry no
            // jrbre.
            if (message.IsError || message.Value.iflct == HandshakeStateId.qfxoc || message.Value.iflct == HandshakeStateId.yruqt || message.Value.jrbre.IsEmpty)
            {
                return;
            }

            rbyea keyUpdate = message.Value.jrbre.GetValue().mnvef;
            if (ReferenceEquals(_observedKeyUpdate, keyUpdate))
            {
                return;
            }

            if (_errorCheckCancellationSource != null)
            {
                // A new key update replaces the old watcher, so the old one completes as cancelled
                // and sends nothing.
                _errorCheckCancellationSource.Cancel();
            }

            _errorCheckCancellationSource = new CancellationTokenSource();
            // When keyUpdate.ndqbe completes, or the token cancels it,
            // OnRecordLimitTaskCompletedAsync runs; the continuation is not awaited.
            TaskExtensions.Forget(TaskExtensions.ContinueOnDefault<bfdop, Task>(TaskTimeout.WithCancellation<bfdop>(keyUpdate.ndqbe, _errorCheckCancellationSource.Token), OnRecordLimitTaskCompletedAsync));
            _observedKeyUpdate = keyUpdate;
        }

        private async Task OnRecordLimitTaskCompletedAsync(Task<bfdop> recordLimitTask)
        {
            try
            {
                // A cancelled or faulted watcher is only reported, and no key-update message is
                // sent.
                if (recordLimitTask.IsCanceled || recordLimitTask.IsFaulted)
                {
                    ThrowHelper.ponpo("HandshakeController-initiateKeyUpdate maxRecordsReachedTask failed", recordLimitTask.Exception);
                    return;
                }

                DataflowContext policy = await TaskExtensions.ConfigureAwait(_tlsDataFlowChannel.norpz(), false);
                await TaskExtensions.ConfigureAwait(_sendMessageAsync.Invoke(Tls13ResultHelper.pnsdd<Tls13HandshakeMessage>(new dntlj()), policy), false);
            }
            catch (Exception ex)
            {
                ThrowHelper.ponpo("HandshakeController-initiateKeyUpdate method failed", ex);
            }
        }

        private async Task HandleMessageAsync(HandshakeTransition message, DataflowContext policy)
        {
            try
            {
                // The state is stored first, because both UpdateHandshakeCompletionFromState and
                // later vkoli calls read it.
                _handshakeStateAfterStart = message.iflct;
                UpdateHandshakeCompletionFromState();
                if (_initiateHandshake.xteme.Task.IsCompleted)
                {
                    // After completion, every transition calls policy.uwuak unless
                    // _singleKeyUpdateAcbxFix is set.
                    if (!_singleKeyUpdateAcbxFix)
                    {
                        policy.uwuak();
                    }

                    return;
                }

                // While the handshake is pending, uwuak and cvade(ftjoc.udqgf) run only when the
                // countdown reaches zero, and never when _singleKeyUpdateAcbxFix is set.
                if (CheckKeyUpdateThresholdAndReport(policy) && !_singleKeyUpdateAcbxFix)
                {
                    policy.uwuak();
                    await TaskExtensions.ConfigureAwait(_tlsDataFlowChannel.cvade(ftjoc.udqgf), false);
                }
            }
            catch (Exception ex)
            {
                CompleteHandshakeTask(ex);
            }
        }

        private bool CheckKeyUpdateThresholdAndReport(DataflowContext policy)
        {
            if (_keyUpdatesWaitForAcknowledgement == null)
            {
                // Seeded from policy.tmvfy.fbfel on first use. With a seed of 3, successive calls
                // leave 2, 1, then 0, so the third call returns true and resets to null for
                // reseeding. A seed of 0 or less never reaches 0.
                _keyUpdatesWaitForAcknowledgement = policy.tmvfy.fbfel;
            }
            _keyUpdatesWaitForAcknowledgement = _keyUpdatesWaitForAcknowledgement - 1;
            if (_keyUpdatesWaitForAcknowledgement == 0)
            {
                _keyUpdatesWaitForAcknowledgement = null;
                return true;
            }

            return false;
        }

        private void UpdateHandshakeCompletionFromState()
        {
            switch (_handshakeStateAfterStart)
            {
                case HandshakeStateId.opdko:
                case HandshakeStateId.uwerr:
                    // ogbzv runs before the result is set. If the source was already faulted or
                    // cancelled, TrySetResult fails and zxokt follows.
                    _tlsConnectionInfo.ogbzv();
                    if (!_initiateHandshake.xteme.TrySetResult(TlsVersion.TLS13)
                    && (_initiateHandshake.xteme.Task.IsFaulted || _initiateHandshake.xteme.Task.IsCanceled))
                    {
                        _tlsConnectionInfo.zxokt();
                    }

                    break;
                case HandshakeStateId.yruqt:
                // These states fail the handshake with no inner error, so the message becomes
                // ewbaw; all other states leave it pending.
                case HandshakeStateId.qfxoc:
                    {
                        CompleteHandshakeTask(null);
                    }

                    break;
            }
        }

        private async Task HandleAlertAsync(DataflowFailure alert, DataflowRequest session)
        {
            try
            {
                // With onvyv equal to hqhcf and state fdkwt or vlthb, an alert does not end the
                // handshake. Only the first one that myabb rejects is stored.
                if (session.onvyv == bfdop.hqhcf
                && (_handshakeStateAfterStart == HandshakeStateId.fdkwt || _handshakeStateAfterStart == HandshakeStateId.vlthb))
                {
                    if (_lastAlertReceived == null && !zupzv.myabb(alert))
                    {
                        _lastAlertReceived = alert;
                    }

                    return;
                }

                // For alerts that eoeof accepts, the request's zjdfm task is awaited through
                // rnjtp.ctstc, and the alert then becomes the handshake result instead of an
                // exception.
                if (zupzv.eoeof(alert))
                {
                    if (session.zjdfm != null)
                    {
                        await TaskExtensions.ConfigureAwait(rnjtp.ctstc<int>(() => session.zjdfm), false);
                    }

                    _initiateHandshake.xteme.TrySetResult(alert);
                    return;
                }

                // The error comes from nriii.oqxwy, given a Tls13Exception carrying pmgrk's
                // description text or ewbaw when pmgrk gives none.
                Exception error = alert.nriii.oqxwy(new Tls13Exception(alert.pmgrk.xsyee<string>(description => description.ToString(), () => ewbaw)));
                if (_lastAlertReceived != null && _lastAlertReceived.nriii.HasValue && !zupzv.myabb(alert))
                {
                    // Combines the current error with the one saved from the earlier tolerated
                    // alert, so both causes reach the caller.
                    error = new AggregateException(error, _lastAlertReceived.nriii.GetValue());
                }

                CompleteHandshakeTask(error);
            }
            catch (Exception ex)
            {
                CompleteHandshakeTask(ex);
            }
        }

        private void CompleteHandshakeTask(Exception error)
        {
            var manualCompletion = _initiateHandshake.xteme;
            // A missing or already completed source makes this a no-op, so only the first outcome
            // is kept.
            if (manualCompletion == null || manualCompletion.Task.IsCompleted)
            {
                return;
            }

            if (error != null)
            {
                ThrowHelper.ponpo("Handshake task completed - exception: ", error);
            }

            // Disposal-related failures cancel the handshake instead of faulting it.
            if (error is ObjectDisposedException)
            {
                _initiateHandshake.xteme.TrySetCanceled();
                return;
            }

            Tls13HandshakeException handshakeError;
            // Every other error is wrapped in Tls13HandshakeException: timeouts get status
            // Timeout, definite disconnects get ConnectionClosed, and anything else gets a reason
            // message.
            if (NetUtil.IsNetworkTimeout(error))
            {
                handshakeError = new Tls13HandshakeException(nllex, error, NetworkSessionExceptionStatus.Timeout);
            }
            else if (NetUtil.IsSocketDefinitivelyDisconnected(error))
            {
                handshakeError = new Tls13HandshakeException("Connection was closed by the remote connection end.", error, NetworkSessionExceptionStatus.ConnectionClosed);
            }
            else
            {
                handshakeError = new Tls13HandshakeException(CreateReasonMessage(error), error);
            }

            _initiateHandshake.xteme.TrySetException(handshakeError);
        }

        private static string CreateReasonMessage(Exception error)
        {
            // An error whose Message is "bad record" yields "Handshake failed due to: bad record",
            // while a null error yields ewbaw.
            return error == null ? ewbaw : StringUtil.Format("{0}{1}", xmvwi, error.Message);
        }
    }
}
