/*
 * Builds, for each call to jrnkj, a TLS 1.3 handshake pipeline over a lower-layer socket channel
 * and returns it as an hjjsz. The class keeps factories and serializers that every connection it
 * builds shares, and it creates fresh step delegates, buffers and state per connection. The steps
 * cover reading, parsing, ordering, splitting and processing records, and sending flights and
 * alerts. The steps are bundled into a jamvo context and wrapped into three handlers, which are
 * installed on an ehfdg wrapper. One mroem instance is shared by the context, by every handler and
 * by the returned hjjsz, so each step reports its outcome by mutating it. Disposal marks the
 * instance unusable for later jrnkj calls.
 */
using HandshakeType = Rebex.Net.HandshakeType;
using tyiwo = Rebex.Net.Tls13.DefaultRandomGeneratorFactory;
using DataflowHandshakeController = pririvia.DataflowHandshakeController;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;
#pragma warning disable

namespace pririvia
{
    /// <summary>
    /// One instance serves many connections: the fields built in the constructor are reused by
    /// every jrnkj call, while all per-connection state lives in locals and closures.
    /// </summary>
    internal class kbbwr : pczeh, ytzxs
    {
        /// <summary>
        /// Passed as the capacity argument of each connection's znmca buffer pool.
        /// </summary>
        private const int BufferPoolSize = 5;
        /// <summary>
        /// Passed to wydba each time a pooled buffer is handed out.
        /// </summary>
        private const int BufferPoolIncrement = 1;

        /// <summary>
        /// Two separate momci factories are created here, one behind _stateManager and one for the
        /// message serializers. _messageBufferFactory must exist before CreateMessageSerializers
        /// runs, because every serializer receives it.
        /// </summary>
        public kbbwr(atlwj handshakeConnectionStateFactory)
        {
            if (handshakeConnectionStateFactory == null) throw new ArgumentNullException(nameof(handshakeConnectionStateFactory));

            _sslExceptionSerializer = new uflfq(new tyiwo());
            _state = CreateMemoryBufferFactory();
            _stateManager = new mbtwu(_state);
            _handshakeConnectionStateFactory = handshakeConnectionStateFactory;
            _messageBufferFactory = CreateMemoryBufferFactory();
            _messageSerializers = CreateMessageSerializers(_messageBufferFactory);
            _stateActionManager = new larry();
            _messageProcessorProvider = new pgucq();
            _signedMessageProcessorFactory = new lewbo();
        }

        /// <summary>
        /// The shared instance built by the static initializer with an nfiqc connection-state
        /// factory.
        /// </summary>
        public static pczeh nfckk => _instance;

        /// <summary>
        /// The disposed check runs before argument validation, so a disposed instance throws even
        /// for null arguments; bufferSize is not validated.
        /// </summary>
        public hjjsz jrnkj(ISocketChannel lowerLayerChannel, int bufferSize, Logger log, dwcfb channelSettings)
        {
            ThrowIfDisposed();

            if (lowerLayerChannel == null) throw new ArgumentNullException(nameof(lowerLayerChannel));
            if (log == null) throw new ArgumentNullException(nameof(log));
            if (channelSettings == null) throw new ArgumentNullException(nameof(channelSettings));

            // The pool is local to this connection, so buffers are never shared between
            // connections.
            znmca<bkunh> bufferPool = new znmca<bkunh>(BufferPoolSize, CreatePooledBuffer);
            bkunh applicationDataBuffer = null;
            bkunh handshakeBuffer = null;
            DataflowHandshakeController connectionState = null;

            // Requests of kind tiglb or hqhcf lazily create one Tls13Buffer each and return that
            // same object on every later request of that kind. For example, two tiglb requests
            // yield one instance. Any other kind takes a bkunh from the pool, which is
            // reinitialized through wydba and handed the pool itself.
            Func<DataflowRequest, DataflowContext> getBuffer = bufferType =>
            {
                switch (bufferType.onvyv)
                {
                    case bfdop.tiglb:
                        applicationDataBuffer = applicationDataBuffer ?? CreateBuffer(bufferSize, log, bufferType);
                        return applicationDataBuffer;
                    case bfdop.hqhcf:
                        handshakeBuffer = handshakeBuffer ?? CreateBuffer(bufferSize, log, bufferType);
                        return handshakeBuffer;
                    default:
                        bkunh pooledBuffer = bufferPool.ojgda();
                        pooledBuffer.wydba(bufferSize, "TLS 1.3", bufferType, false, log, BufferPoolIncrement, bufferPool);
                        return pooledBuffer;
                }
            };

            HandshakeState handshakeState;
            // Picks the handshake state constructor by connection end: screr when qwqay equals
            // txvgr, xesto otherwise.
            if (channelSettings.qwqay != ConnectionEnd.txvgr)
                handshakeState = _handshakeConnectionStateFactory.xesto(bufferSize, channelSettings.psavi, log);
            else
                handshakeState = _handshakeConnectionStateFactory.screr(bufferSize, channelSettings.psavi, log);

            // These four steps are bound to this channel, settings and log; the read and write
            // steps carry their own state objects between calls.
            Func<ftqrp, hfcod.klrzh, DataflowContext, Task<StepResult<hfcod.klrzh, Tls13Result<ArraySlice<byte>>>>> readRecordAction = hfcod.hdwsc(lowerLayerChannel);
            Func<qrwuv, fgyks.txpdy, DataflowContext, Task<StepResult<fgyks.txpdy, itgee>>> writeRecordAction = fgyks.knyxm(lowerLayerChannel, log);
            shihk<qrwuv, Tls13Result<qrwuv>> outgoingMessageConverter = eltky.ypacs(_sslExceptionSerializer, channelSettings, log);
            Func<ArraySlice<byte>, qonau.kcspd, DataflowContext, StepResult<qonau.kcspd, Tls13Result<DeserializeRecordResult>>> messageParsingAction = qonau.rvccj(_stateManager, log);

            // The start callback completes at once, and failures go to the no-op
            // CompletedCallback.
            yqxla bufferSettings = new yqxla(bufferSize, () => TaskHelper.CompletedTask, getBuffer, CompletedCallback, channelSettings, log);
            ehfdg wrapper = new ehfdg(bufferSettings);
            Func<Tls13HandshakeMessage, HandshakeState, StepResult<HandshakeState, Tls13Result<HandshakeTransition>>> handshakeProcessingAction =
                kecyo.siuia(handshakeState, _handshakeConnectionStateFactory, _signedMessageProcessorFactory);
            aihpx roleInfo = aihpx.aqhpb(channelSettings.qwqay);
            Func<Tls13Result<Tls13HandshakeMessage>, VoidResult, DataflowContext, StepResult<VoidResult, Tls13Result<Tls13HandshakeMessage>>> incomingRecordAction = excld.jaqqx(roleInfo);
            Func<Tls13Result<HandshakeTransition>, VoidResult, DataflowContext, StepResult<VoidResult, Tls13Result<HandshakeTransition>>> incomingHandshakeAction = excld.lfrex(roleInfo);

            // This writes a default hqsjc into the caller's settings object, so later connections
            // built from the same settings reuse it. It must precede the GetValue call below.
            if (channelSettings.psavi.xqecj.IsEmpty)
                channelSettings.psavi.xqecj = new Optional<lbkas>(new hqsjc());

            // Assigned after the lambda on the ordering step was declared; that lambda reads
            // connectionState.otqgi on each call, so it sees this object.
            connectionState = new DataflowHandshakeController(wrapper, bufferSettings.vzesi.vwfif, wrapper.svtfj, channelSettings.qwqay,
                channelSettings.psavi.xqecj.GetValue(), true);

            // Three separate wnwvq sender instances are created below: one for forwarded alerts,
            // one passed to the outgoing handler, and one stored in the context for handshake-side
            // alerts.
            Func<Tls13Result<DeserializeRecordResult>, Tls13Result<Tls13Alert>> forwardedMessageFactory = fllab.pdlqu(_stateActionManager, log);
            Func<Tls13Result<Tls13Alert>, VoidResult, DataflowContext, Task<StepResult<VoidResult, Tls13Result<Tls13Alert>>>> forwardedMessageSendAction =
                avlbj.wnwvq<Tls13Alert>(wrapper, CompletedCallback, _messageProcessorProvider, log);
            Func<DeserializeRecordResult, VoidResult, DataflowContext, StepResult<VoidResult, Tls13Result<itgee>>> handshakeMessageSendAction = ycmba.pqpni(false);
            Func<DeserializeRecordResult, tujim<Tls13HandshakeMessage>, DataflowContext, StepResult<tujim<Tls13HandshakeMessage>, Tls13Result<Tls13HandshakeMessage>>> messageSplittingAction = ynmpk.glokp(_messageSerializers, log);
            Func<HandshakeTransition, vuavw.gunof, StepResult<vuavw.gunof, Tls13Result<HandshakeTransition>>> handshakeFlightAction = vuavw.zqqqx(wrapper);
            Func<Tls13Alert, VoidResult, DataflowContext, StepResult<VoidResult, Tls13Result<itgee>>> forwardedMessageResponseAction = ycmba.dzcsd(false);
            Func<HandshakeTransition, VoidResult, DataflowContext, StepResult<VoidResult, Tls13Result<itgee>>> handshakeResponseAction = ycmba.ldlvw();
            Func<Tls13Result<DeserializeRecordResult>, DeserializeRecordResult, DataflowContext, StepResult<DeserializeRecordResult, Tls13Result<DeserializeRecordResult>>> messageOrderingAction = lknnc.mdxhp(() => connectionState.otqgi);
            Func<Tls13Result<itgee>, VoidResult, DataflowContext, Task<StepResult<VoidResult, Tls13Result<itgee>>>> outgoingSendAction =
                avlbj.wnwvq<itgee>(wrapper, CompletedCallback, _messageProcessorProvider, log);
            Func<Tls13Result<itgee>, VoidResult, DataflowContext, Task<StepResult<VoidResult, Tls13Result<itgee>>>> alertSendAction =
                avlbj.wnwvq<itgee>(wrapper, CompletedCallback, _messageProcessorProvider, log);
            // This one mroem is stored as context.plhkx, mutated by every handler and returned in
            // hjjsz, so callers read the last outcome from it.
            mroem processingResult = new mroem();

            jamvo context = new jamvo(log, readRecordAction, messageParsingAction, messageOrderingAction, messageSplittingAction,
                handshakeProcessingAction, handshakeFlightAction, alertSendAction, forwardedMessageFactory, forwardedMessageSendAction,
                forwardedMessageResponseAction, handshakeResponseAction, handshakeMessageSendAction, incomingRecordAction,
                incomingHandshakeAction, processingResult);

            // The handlers are built last, because they close over the finished context and the
            // write step.
            Func<Tls13Result<ftqrp>, DataflowContext, Task<Tls13Result<itgee>>> handshakeMessageHandler = CreateHandshakeMessageHandler(context);
            Func<Tls13Result<qrwuv>, DataflowContext, Task<Tls13Result<itgee>>> outgoingMessageHandler =
                CreateOutgoingMessageHandler(log, outgoingMessageConverter, writeRecordAction, outgoingSendAction);
            Func<Tls13Result<Tls13HandshakeMessage>, DataflowContext, Task<Tls13Result<mroem>>> recordHandler = CreateRecordHandler(context);
            ehfdg.ecrlp handlers = new ehfdg.ecrlp(connectionState, handshakeMessageHandler, outgoingMessageHandler, recordHandler);
            // Installing the handlers on the wrapper connects incoming and outgoing traffic to the
            // pipeline before it is returned.
            wrapper.avwpg(handlers);

            return new hjjsz(wrapper, wrapper, connectionState, processingResult);
        }

        /// <summary>
        /// Buffers made here pass false for supportShuttingDown and use the Tls13Buffer override of
        /// mrldh.
        /// </summary>
        private static Tls13Buffer CreateBuffer(int bufferSize, Logger log, DataflowRequest bufferType)
            => new Tls13Buffer(bufferSize, "TLS 1.3", bufferType, false, log);

        /// <summary>
        /// readState, parseState and lastMessage live in this closure, so each call resumes the
        /// read, parse and ordering steps where the previous call left them.
        /// </summary>
        private static Func<Tls13Result<ftqrp>, DataflowContext, Task<Tls13Result<itgee>>> CreateHandshakeMessageHandler(jamvo context)
        {
            hfcod.klrzh readState = default(hfcod.klrzh);
            qonau.kcspd parseState = null;
            DeserializeRecordResult lastMessage = null;
            mroem result = context.plhkx;

            return async (message, buffer) =>
            {
                // Clearing the shared flags first keeps a response from an earlier call from
                // ending this loop at once.
                result.vaqlk = false;
                result.izcsc = null;
                try
                {
                    // Starts as a value with vaqlk false, so the loop keeps reading records until
                    // a branch sets vaqlk or yields an error.
                    Tls13Result<mroem> status = (Tls13Result<mroem>)result;
                    do
                    {
                        StepResult<hfcod.klrzh, Tls13Result<ArraySlice<byte>>> readResult =
                            await TaskExtensions.ConfigureAwait(context.nevxk(message.Value, readState, buffer), false);
                        // The read state is stored before the error check, whereas parseState
                        // below is stored only after a successful parse.
                        readState = readResult.uwdeu;
                        if (readResult.fezia.IsError) return (Tls13Result<itgee>)readResult.fezia.Error;

                        StepResult<qonau.kcspd, Tls13Result<DeserializeRecordResult>> parseResult = context.wqojw(readResult.fezia.Value, parseState, buffer);
                        if (parseResult.fezia.IsError) return (Tls13Result<itgee>)parseResult.fezia.Error;
                        parseState = parseResult.uwdeu;

                        StepResult<DeserializeRecordResult, Tls13Result<DeserializeRecordResult>> orderResult = context.unlhc(parseResult.fezia, lastMessage, buffer);
                        lastMessage = orderResult.uwdeu;
                        if (orderResult.fezia.IsError) return (Tls13Result<itgee>)orderResult.fezia.Error;

                        DeserializeRecordResult parsedMessage = orderResult.fezia.Value;
                        // tnmgc sends at once and ends the loop. hauqx reads another record. xgrru
                        // answers with a forwarded alert. lcxqf is split into handshake messages.
                        // Any other type throws, and the catch below turns that into an alert.
                        switch (parsedMessage.ajzmt)
                        {
                            case ContentType.tnmgc:
                                Tls13Result<itgee> response = context.keqxt(parsedMessage, VoidResult.tayck, buffer).fezia;
                                if (response.IsError)
                                {
                                    status = Tls13ResultHelper.rsrod<mroem>(response.Error);
                                    // This break leaves only the switch; the while condition then
                                    // sees the error and stops.
                                    break;
                                }
                                result.vaqlk = true;
                                result.izcsc = response.Value;
                                break;
                            case ContentType.hauqx:
                                result.vaqlk = false;
                                break;
                            case ContentType.xgrru:
                                status = await TaskExtensions.ConfigureAwait(ProcessForwardedMessageAsync(buffer, (Tls13Result<DeserializeRecordResult>)parsedMessage, context), false);
                                break;
                            case ContentType.lcxqf:
                                status = await TaskExtensions.ConfigureAwait(ProcessMessageRecordsAsync(buffer, parsedMessage, context), false);
                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    }
                    while (status.IsValue && !status.Value.vaqlk);

                    // The loop exits only on an error or with vaqlk set, so a non-error status
                    // here carries the response stored in izcsc.
                    if (!status.IsError) return Tls13ResultHelper.pnsdd<itgee>(status.Value.izcsc);

                    // The error is sent to the peer as an alert before being returned; the send
                    // step's own result is ignored.
                    Tls13Result<itgee> alertMessage = new Tls13Result<itgee>(status.Error);
                    await TaskExtensions.ConfigureAwait(context.ffbwk(alertMessage, VoidResult.tayck, buffer), false);
                    return alertMessage;
                }
                catch (Exception exception)
                {
                    // Exceptions from any step, including unknown content types, are converted
                    // with the context's log and sent as an alert.
                    Tls13Result<itgee> failure = tnpgl.vlrbj<itgee>(exception, message.Value, context.zzpnr);
                    await TaskExtensions.ConfigureAwait(context.ffbwk(failure, VoidResult.tayck, buffer), false);
                    return failure;
                }
            };
        }

        /// <summary>
        /// The split state hxigr is kept on the shared mroem, so a message spanning several records
        /// resumes when the next record arrives.
        /// </summary>
        private static async Task<Tls13Result<mroem>> ProcessMessageRecordsAsync(DataflowContext buffer, DeserializeRecordResult message, jamvo context)
        {
            mroem result = context.plhkx;
            StepResult<tujim<Tls13HandshakeMessage>, Tls13Result<Tls13HandshakeMessage>> splitResult = context.xvffc(message, result.hxigr, buffer);
            result.hxigr = splitResult.uwdeu;

            foreach (Tls13Result<Tls13HandshakeMessage> record in splitResult.lihpl)
            {
                if (record.IsError) return (Tls13Result<mroem>)record.Error;

                // A PseudoEmpty message ends this record with vaqlk false, which makes the
                // caller's loop read another record.
                if (record.IsValue && record.Value.naimd.ooixu == HandshakeType.PseudoEmpty)
                {
                    result.vaqlk = false;
                    return (Tls13Result<mroem>)result;
                }

                Tls13Result<mroem> recordResult = await TaskExtensions.ConfigureAwait(ProcessRecordAsync(record, buffer, context), false);
                // Processing stops at the first error or the first message that yields a response;
                // later messages in the split are not processed.
                if (recordResult.IsError || recordResult.Value.vaqlk) return recordResult;
            }

            // Reached only if the split sequence ends with neither a PseudoEmpty entry nor a
            // response; the caller's catch turns this into an alert.
            throw new Rebex.Net.Tls13.Tls13Exception("TLS 1.3 - Unexpected error.");
        }

        /// <summary>
        /// vaqlk is set first, so a successful forward always ends the caller's loop with the
        /// response placed in izcsc.
        /// </summary>
        private static async Task<Tls13Result<mroem>> ProcessForwardedMessageAsync(DataflowContext buffer, Tls13Result<DeserializeRecordResult> message, jamvo context)
        {
            mroem result = context.plhkx;
            result.vaqlk = true;

            // The alert is built from the deserialized message by hvaws, sent by obtae, and its
            // send result is then mapped to an itgee by xjuif.
            StepResult<VoidResult, Tls13Result<Tls13Alert>> sendResult = await TaskExtensions.ConfigureAwait(context.obtae(context.hvaws(message), VoidResult.tayck, buffer), false);
            if (sendResult.fezia.IsError) return (Tls13Result<mroem>)sendResult.fezia.Error;

            Tls13Result<itgee> response = context.xjuif(sendResult.fezia.Value, VoidResult.tayck, buffer).fezia;
            if (response.IsError) return (Tls13Result<mroem>)response.Error;

            result.izcsc = response.Value;
            return (Tls13Result<mroem>)result;
        }

        /// <summary>
        /// The wrapper can feed single handshake messages directly through this, and it shares the
        /// same mroem state as the record path.
        /// </summary>
        private static Func<Tls13Result<Tls13HandshakeMessage>, DataflowContext, Task<Tls13Result<mroem>>> CreateRecordHandler(jamvo context)
            => (record, buffer) => ProcessRecordAsync(record, buffer, context);

        /// <summary>
        /// Handshake state rtuib and flight state unuqb are kept on the shared mroem, so successive
        /// messages continue the same handshake.
        /// </summary>
        private static async Task<Tls13Result<mroem>> ProcessRecordAsync(Tls13Result<Tls13HandshakeMessage> record, DataflowContext buffer, jamvo context)
        {
            mroem result = context.plhkx;

            Tls13Result<StepResult<HandshakeState, Tls13Result<HandshakeTransition>>> handshakeResult = Tls13ResultHelper.camxz<Tls13HandshakeMessage, HandshakeState, StepResult<HandshakeState, Tls13Result<HandshakeTransition>>>(
                context.zgxau(record, VoidResult.tayck, buffer).fezia, context.avadk, result.rtuib);
            if (!handshakeResult.IsValue) return (Tls13Result<mroem>)handshakeResult.Error;
            // The new handshake state is stored even when the transition inside it is an error.
            result.rtuib = handshakeResult.Value.uwdeu;

            Tls13Result<HandshakeTransition> handshakeMessage = handshakeResult.Value.fezia;
            if (handshakeMessage.IsError) return (Tls13Result<mroem>)handshakeMessage.Error;

            StepResult<VoidResult, Tls13Result<HandshakeTransition>> incomingResult = context.cbkii(handshakeMessage, VoidResult.tayck, buffer);
            Tls13Result<StepResult<vuavw.gunof, Tls13Result<HandshakeTransition>>> flightResult = Tls13ResultHelper.camxz<HandshakeTransition, vuavw.gunof, StepResult<vuavw.gunof, Tls13Result<HandshakeTransition>>>(
                incomingResult.fezia, context.ospii, result.unuqb);
            if (flightResult.IsError) return (Tls13Result<mroem>)flightResult.Error;
            if (flightResult.Value.fezia.IsError) return (Tls13Result<mroem>)flightResult.Value.fezia.Error;
            result.unuqb = flightResult.Value.uwdeu;

            // Pending tasks collected in the flight state must finish before a response is
            // produced; the count check skips WhenAll when none are pending.
            if (result.unuqb.cavud.Count > 0)
            {
                try
                {
                    await TaskExtensions.ConfigureAwait(TaskHelper.WhenAll(result.unuqb.cavud), false);
                }
                catch (Exception exception)
                {
                    // urqrt sees the exception first; throw; then rethrows it with its stack
                    // unless urqrt throws instead.
                    ThrowHelper.urqrt(exception);
                    throw;
                }
            }

            Tls13Result<StepResult<VoidResult, Tls13Result<itgee>>> responseResult = Tls13ResultHelper.hawrx<HandshakeTransition, VoidResult, DataflowContext, StepResult<VoidResult, Tls13Result<itgee>>>(
                flightResult.Value.fezia, context.xketa, VoidResult.tayck, buffer);
            // Only a present response step with hrcps set and a value updates the result. A null
            // response sets vaqlk false, so the message loop moves to the next message. Otherwise
            // the flags stay as they were.
            if (responseResult.IsValue && responseResult.Value.hrcps && responseResult.Value.fezia.IsValue)
            {
                itgee response = responseResult.Value.fezia.Value;
                result.vaqlk = response != null;
                result.izcsc = response;
            }

            return (Tls13Result<mroem>)result;
        }

        /// <summary>
        /// writeState persists in this closure across calls, so consecutive writes continue one
        /// record-writing sequence.
        /// </summary>
        private Func<Tls13Result<qrwuv>, DataflowContext, Task<Tls13Result<itgee>>> CreateOutgoingMessageHandler(Logger log,
            shihk<qrwuv, Tls13Result<qrwuv>> messageConverter,
            Func<qrwuv, fgyks.txpdy, DataflowContext, Task<StepResult<fgyks.txpdy, itgee>>> writeAction,
            Func<Tls13Result<itgee>, VoidResult, DataflowContext, Task<StepResult<VoidResult, Tls13Result<itgee>>>> alertSendAction)
        {
            fgyks.txpdy writeState = default(fgyks.txpdy);

            return async (message, buffer) =>
            {
                try
                {
                    // An error passed in is sent as an alert and returned without writing
                    // anything.
                    if (message.IsError)
                    {
                        await TaskExtensions.ConfigureAwait(alertSendAction((Tls13Result<itgee>)message.Error, VoidResult.tayck, buffer), false);
                        return Tls13ResultHelper.rsrod<itgee>(message.Error);
                    }

                    Tls13Result<qrwuv> convertedMessage = messageConverter(message.Value);
                    if (convertedMessage.IsError)
                    {
                        await TaskExtensions.ConfigureAwait(alertSendAction((Tls13Result<itgee>)convertedMessage.Error, VoidResult.tayck, buffer), false);
                        return Tls13ResultHelper.rsrod<itgee>(convertedMessage.Error);
                    }

                    StepResult<fgyks.txpdy, itgee> writeResult = await TaskExtensions.ConfigureAwait(writeAction(convertedMessage.Value, writeState, buffer), false);
                    writeState = writeResult.uwdeu;
                    // The write step's itgee is wrapped as a value; write failures arrive only as
                    // exceptions, handled below.
                    return Tls13ResultHelper.pnsdd<itgee>(writeResult.fezia);
                }
                catch (Exception exception)
                {
                    Tls13Result<itgee> failure = tnpgl.vlrbj<itgee>(exception, message.Value, log);
                    await TaskExtensions.ConfigureAwait(alertSendAction(failure, VoidResult.tayck, buffer), false);
                    return failure;
                }
            };
        }

        /// <summary>
        /// _isDisposed is set only after DisposeAsyncCore completes, so if it throws the instance
        /// still accepts jrnkj calls.
        /// </summary>
        public async Task DisposeAsync()
        {
            await TaskExtensions.ConfigureAwait(DisposeAsyncCore(), false);
            _isDisposed = true;
        }

        /// <summary>
        /// Disposes the exception serializer, both momci factories and the injected
        /// connection-state factory.
        /// </summary>
        protected virtual Task DisposeAsyncCore()
        {
            _sslExceptionSerializer.Dispose();
            _state.Dispose();
            _messageBufferFactory.Dispose();
            _handshakeConnectionStateFactory.Dispose();
            return TaskHelper.CompletedTask;
        }

        /// <summary>
        /// Called at the start of jrnkj.
        /// </summary>
        protected void ThrowIfDisposed()
        {
            if (_isDisposed) ThrowHelper.ThrowObjectDisposed(GetType());
        }

        /// <summary>
        /// Ten handshake types get a serializer each. All of them and the outer llzyy share one
        /// onidu instance and one buffer factory. A duplicate key in the initializer would throw
        /// when the dictionary is built.
        /// </summary>
        private static repnk CreateMessageSerializers(momci binaryRepresentationBufferFactory)
        {
            onidu peerAcceptableProtocolVersions = new onidu();

            return new llzyy(new Dictionary<HandshakeType, repnk>()
            {
                {
                    HandshakeType.Certificate,
                    new inlxk(peerAcceptableProtocolVersions, binaryRepresentationBufferFactory)
                },
                {
                    HandshakeType.CertificateRequest,
                    new tgirj(peerAcceptableProtocolVersions, binaryRepresentationBufferFactory)
                },
                {
                    HandshakeType.CertificateVerify,
                    new renng(peerAcceptableProtocolVersions, binaryRepresentationBufferFactory)
                },
                {
                    HandshakeType.ClientHello,
                    new azozo(peerAcceptableProtocolVersions, binaryRepresentationBufferFactory)
                },
                {
                    HandshakeType.ServerHello,
                    new owddi(peerAcceptableProtocolVersions, binaryRepresentationBufferFactory)
                },
                {
                    HandshakeType.EncryptedExtensions,
                    new ambeg(peerAcceptableProtocolVersions, binaryRepresentationBufferFactory)
                },
                {
                    HandshakeType.EndOfEarlyData,
                    new kzdug(peerAcceptableProtocolVersions, binaryRepresentationBufferFactory)
                },
                {
                    HandshakeType.Finished,
                    new srrde(peerAcceptableProtocolVersions, binaryRepresentationBufferFactory)
                },
                {
                    HandshakeType.KeyUpdate,
                    new odhlm(peerAcceptableProtocolVersions, binaryRepresentationBufferFactory)
                },
                {
                    HandshakeType.NewSessionTicket,
                    new bmdgc(peerAcceptableProtocolVersions, binaryRepresentationBufferFactory)
                },
            }, peerAcceptableProtocolVersions, binaryRepresentationBufferFactory);
        }

        /// <summary>
        /// The flag is read on every call, yielding eprpk when caubj.omofe is false and lcclm
        /// otherwise.
        /// </summary>
        private static momci CreateMemoryBufferFactory()
        {
            return
                !caubj.omofe
                    ? (momci)new eprpk()
                    : new lcclm();
        }

        /// <summary>
        /// Used by each connection's pool to create new bkunh entries.
        /// </summary>
        private static readonly Func<bkunh> CreatePooledBuffer = bkunh.wjkbr;

        /// <summary>
        /// Ignores the failure and completes at once; used by the buffer settings and by all three
        /// alert senders.
        /// </summary>
        private static readonly Func<DataflowFailure, DataflowContext, Task> CompletedCallback = (alert, buffer) => TaskHelper.CompletedTask;

        /// <summary>
        /// Static fields initialize in textual order, so this runs after the two delegates above
        /// are set.
        /// </summary>
        private static readonly pczeh _instance = new kbbwr(new nfiqc());

        /// <summary>
        /// Used only for the lazily created buffers of kinds tiglb and hqhcf; pooled buffers come
        /// from bkunh.wjkbr.
        /// </summary>
        private class Tls13Buffer : bkunh
        {
            public Tls13Buffer(int minIncomingBufferSize, string protocolName, DataflowRequest bufferType, bool supportShuttingDown, Logger log) :
                base(minIncomingBufferSize, protocolName, bufferType, supportShuttingDown, log)
            {
            }

            protected override void mrldh()
            {
                tmvfy.ydost();
            }
        }

        /// <summary>
        /// Set by DisposeAsync and read by ThrowIfDisposed.
        /// </summary>
        private bool _isDisposed;

        private readonly uflfq _sslExceptionSerializer;
        /// <summary>
        /// A distinct momci instance from _messageBufferFactory, even though both come from
        /// CreateMemoryBufferFactory.
        /// </summary>
        private readonly momci _state;
        private readonly mbtwu _stateManager;
        private readonly atlwj _handshakeConnectionStateFactory;
        private readonly repnk _messageSerializers;
        private readonly momci _messageBufferFactory;
        private readonly larry _stateActionManager;
        private readonly pgucq _messageProcessorProvider;
        private readonly bixhn _signedMessageProcessorFactory;
    }
}
