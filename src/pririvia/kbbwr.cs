using nkpvi = Rebex.Net.HandshakeType;
using tyiwo = Rebex.Net.Tls13.DefaultRandomGeneratorFactory;
using uvzjw = pririvia.DataflowHandshakeController;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;
#pragma warning disable

namespace pririvia
{
    internal class kbbwr : pczeh, ytzxs
    {
        private const int BufferPoolSize = 5;
        private const int BufferPoolIncrement = 1;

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

        public static pczeh nfckk => _instance;

        public hjjsz jrnkj(ISocketChannel lowerLayerChannel, int bufferSize, Logger log, dwcfb channelSettings)
        {
            ThrowIfDisposed();

            if (lowerLayerChannel == null) throw new ArgumentNullException(nameof(lowerLayerChannel));
            if (log == null) throw new ArgumentNullException(nameof(log));
            if (channelSettings == null) throw new ArgumentNullException(nameof(channelSettings));

            znmca<bkunh> bufferPool = new znmca<bkunh>(BufferPoolSize, CreatePooledBuffer);
            bkunh applicationDataBuffer = null;
            bkunh handshakeBuffer = null;
            uvzjw connectionState = null;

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
            if (channelSettings.qwqay != ConnectionEnd.txvgr)
                handshakeState = _handshakeConnectionStateFactory.xesto(bufferSize, channelSettings.psavi, log);
            else
                handshakeState = _handshakeConnectionStateFactory.screr(bufferSize, channelSettings.psavi, log);

            Func<ftqrp, hfcod.klrzh, DataflowContext, Task<StepResult<hfcod.klrzh, flzud<tzply<byte>>>>> readRecordAction = hfcod.hdwsc(lowerLayerChannel);
            Func<qrwuv, fgyks.txpdy, DataflowContext, Task<StepResult<fgyks.txpdy, itgee>>> writeRecordAction = fgyks.knyxm(lowerLayerChannel, log);
            shihk<qrwuv, flzud<qrwuv>> outgoingMessageConverter = eltky.ypacs(_sslExceptionSerializer, channelSettings, log);
            Func<tzply<byte>, qonau.kcspd, DataflowContext, StepResult<qonau.kcspd, flzud<DeserializeRecordResult>>> messageParsingAction = qonau.rvccj(_stateManager, log);

            yqxla bufferSettings = new yqxla(bufferSize, () => TaskHelper.dxwdp, getBuffer, CompletedCallback, channelSettings, log);
            ehfdg wrapper = new ehfdg(bufferSettings);
            Func<Tls13HandshakeMessage, HandshakeState, StepResult<HandshakeState, flzud<HandshakeTransition>>> handshakeProcessingAction =
                kecyo.siuia(handshakeState, _handshakeConnectionStateFactory, _signedMessageProcessorFactory);
            aihpx roleInfo = aihpx.aqhpb(channelSettings.qwqay);
            Func<flzud<Tls13HandshakeMessage>, VoidResult, DataflowContext, StepResult<VoidResult, flzud<Tls13HandshakeMessage>>> incomingRecordAction = excld.jaqqx(roleInfo);
            Func<flzud<HandshakeTransition>, VoidResult, DataflowContext, StepResult<VoidResult, flzud<HandshakeTransition>>> incomingHandshakeAction = excld.lfrex(roleInfo);

            if (channelSettings.psavi.xqecj.wihny)
                channelSettings.psavi.xqecj = new snefs<lbkas>(new hqsjc());

            connectionState = new uvzjw(wrapper, bufferSettings.vzesi.vwfif, wrapper.svtfj, channelSettings.qwqay,
                channelSettings.psavi.xqecj.bxzeb(), true);

            Func<flzud<DeserializeRecordResult>, flzud<Tls13Alert>> forwardedMessageFactory = fllab.pdlqu(_stateActionManager, log);
            Func<flzud<Tls13Alert>, VoidResult, DataflowContext, Task<StepResult<VoidResult, flzud<Tls13Alert>>>> forwardedMessageSendAction =
                avlbj.wnwvq<Tls13Alert>(wrapper, CompletedCallback, _messageProcessorProvider, log);
            Func<DeserializeRecordResult, VoidResult, DataflowContext, StepResult<VoidResult, flzud<itgee>>> handshakeMessageSendAction = ycmba.pqpni(false);
            Func<DeserializeRecordResult, tujim<Tls13HandshakeMessage>, DataflowContext, StepResult<tujim<Tls13HandshakeMessage>, flzud<Tls13HandshakeMessage>>> messageSplittingAction = ynmpk.glokp(_messageSerializers, log);
            Func<HandshakeTransition, vuavw.gunof, StepResult<vuavw.gunof, flzud<HandshakeTransition>>> handshakeFlightAction = vuavw.zqqqx(wrapper);
            Func<Tls13Alert, VoidResult, DataflowContext, StepResult<VoidResult, flzud<itgee>>> forwardedMessageResponseAction = ycmba.dzcsd(false);
            Func<HandshakeTransition, VoidResult, DataflowContext, StepResult<VoidResult, flzud<itgee>>> handshakeResponseAction = ycmba.ldlvw();
            Func<flzud<DeserializeRecordResult>, DeserializeRecordResult, DataflowContext, StepResult<DeserializeRecordResult, flzud<DeserializeRecordResult>>> messageOrderingAction = lknnc.mdxhp(() => connectionState.otqgi);
            Func<flzud<itgee>, VoidResult, DataflowContext, Task<StepResult<VoidResult, flzud<itgee>>>> outgoingSendAction =
                avlbj.wnwvq<itgee>(wrapper, CompletedCallback, _messageProcessorProvider, log);
            Func<flzud<itgee>, VoidResult, DataflowContext, Task<StepResult<VoidResult, flzud<itgee>>>> alertSendAction =
                avlbj.wnwvq<itgee>(wrapper, CompletedCallback, _messageProcessorProvider, log);
            mroem processingResult = new mroem();

            jamvo context = new jamvo(log, readRecordAction, messageParsingAction, messageOrderingAction, messageSplittingAction,
                handshakeProcessingAction, handshakeFlightAction, alertSendAction, forwardedMessageFactory, forwardedMessageSendAction,
                forwardedMessageResponseAction, handshakeResponseAction, handshakeMessageSendAction, incomingRecordAction,
                incomingHandshakeAction, processingResult);

            Func<flzud<ftqrp>, DataflowContext, Task<flzud<itgee>>> handshakeMessageHandler = CreateHandshakeMessageHandler(context);
            Func<flzud<qrwuv>, DataflowContext, Task<flzud<itgee>>> outgoingMessageHandler =
                CreateOutgoingMessageHandler(log, outgoingMessageConverter, writeRecordAction, outgoingSendAction);
            Func<flzud<Tls13HandshakeMessage>, DataflowContext, Task<flzud<mroem>>> recordHandler = CreateRecordHandler(context);
            ehfdg.ecrlp handlers = new ehfdg.ecrlp(connectionState, handshakeMessageHandler, outgoingMessageHandler, recordHandler);
            wrapper.avwpg(handlers);

            return new hjjsz(wrapper, wrapper, connectionState, processingResult);
        }

        private static Tls13Buffer CreateBuffer(int bufferSize, Logger log, DataflowRequest bufferType)
            => new Tls13Buffer(bufferSize, "TLS 1.3", bufferType, false, log);

        private static Func<flzud<ftqrp>, DataflowContext, Task<flzud<itgee>>> CreateHandshakeMessageHandler(jamvo context)
        {
            hfcod.klrzh readState = default(hfcod.klrzh);
            qonau.kcspd parseState = null;
            DeserializeRecordResult lastMessage = null;
            mroem result = context.plhkx;

            return async (message, buffer) =>
            {
                result.vaqlk = false;
                result.izcsc = null;
                try
                {
                    flzud<mroem> status = (flzud<mroem>)result;
                    do
                    {
                        StepResult<hfcod.klrzh, flzud<tzply<byte>>> readResult =
                            await TaskExtensions.ebolp(context.nevxk(message.swmhi, readState, buffer), false);
                        readState = readResult.uwdeu;
                        if (readResult.fezia.xphpp) return (flzud<itgee>)readResult.fezia.dubsm;

                        StepResult<qonau.kcspd, flzud<DeserializeRecordResult>> parseResult = context.wqojw(readResult.fezia.swmhi, parseState, buffer);
                        if (parseResult.fezia.xphpp) return (flzud<itgee>)parseResult.fezia.dubsm;
                        parseState = parseResult.uwdeu;

                        StepResult<DeserializeRecordResult, flzud<DeserializeRecordResult>> orderResult = context.unlhc(parseResult.fezia, lastMessage, buffer);
                        lastMessage = orderResult.uwdeu;
                        if (orderResult.fezia.xphpp) return (flzud<itgee>)orderResult.fezia.dubsm;

                        DeserializeRecordResult parsedMessage = orderResult.fezia.swmhi;
                        switch (parsedMessage.ajzmt)
                        {
                            case ContentType.tnmgc:
                                flzud<itgee> response = context.keqxt(parsedMessage, VoidResult.tayck, buffer).fezia;
                                if (response.xphpp)
                                {
                                    status = Tls13ResultHelper.rsrod<mroem>(response.dubsm);
                                    break;
                                }
                                result.vaqlk = true;
                                result.izcsc = response.swmhi;
                                break;
                            case ContentType.hauqx:
                                result.vaqlk = false;
                                break;
                            case ContentType.xgrru:
                                status = await TaskExtensions.ebolp(ProcessForwardedMessageAsync(buffer, (flzud<DeserializeRecordResult>)parsedMessage, context), false);
                                break;
                            case ContentType.lcxqf:
                                status = await TaskExtensions.ebolp(ProcessMessageRecordsAsync(buffer, parsedMessage, context), false);
                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    }
                    while (status.uuzwo && !status.swmhi.vaqlk);

                    if (!status.xphpp) return Tls13ResultHelper.pnsdd<itgee>(status.swmhi.izcsc);

                    flzud<itgee> alertMessage = new flzud<itgee>(status.dubsm);
                    await TaskExtensions.ebolp(context.ffbwk(alertMessage, VoidResult.tayck, buffer), false);
                    return alertMessage;
                }
                catch (Exception exception)
                {
                    flzud<itgee> failure = tnpgl.vlrbj<itgee>(exception, message.swmhi, context.zzpnr);
                    await TaskExtensions.ebolp(context.ffbwk(failure, VoidResult.tayck, buffer), false);
                    return failure;
                }
            };
        }

        private static async Task<flzud<mroem>> ProcessMessageRecordsAsync(DataflowContext buffer, DeserializeRecordResult message, jamvo context)
        {
            mroem result = context.plhkx;
            StepResult<tujim<Tls13HandshakeMessage>, flzud<Tls13HandshakeMessage>> splitResult = context.xvffc(message, result.hxigr, buffer);
            result.hxigr = splitResult.uwdeu;

            foreach (flzud<Tls13HandshakeMessage> record in splitResult.lihpl)
            {
                if (record.xphpp) return (flzud<mroem>)record.dubsm;

                if (record.uuzwo && record.swmhi.naimd.ooixu == nkpvi.ngsbd)
                {
                    result.vaqlk = false;
                    return (flzud<mroem>)result;
                }

                flzud<mroem> recordResult = await TaskExtensions.ebolp(ProcessRecordAsync(record, buffer, context), false);
                if (recordResult.xphpp || recordResult.swmhi.vaqlk) return recordResult;
            }

            throw new Rebex.Net.Tls13.Tls13Exception("TLS 1.3 - Unexpected error.");
        }

        private static async Task<flzud<mroem>> ProcessForwardedMessageAsync(DataflowContext buffer, flzud<DeserializeRecordResult> message, jamvo context)
        {
            mroem result = context.plhkx;
            result.vaqlk = true;

            StepResult<VoidResult, flzud<Tls13Alert>> sendResult = await TaskExtensions.ebolp(context.obtae(context.hvaws(message), VoidResult.tayck, buffer), false);
            if (sendResult.fezia.xphpp) return (flzud<mroem>)sendResult.fezia.dubsm;

            flzud<itgee> response = context.xjuif(sendResult.fezia.swmhi, VoidResult.tayck, buffer).fezia;
            if (response.xphpp) return (flzud<mroem>)response.dubsm;

            result.izcsc = response.swmhi;
            return (flzud<mroem>)result;
        }

        private static Func<flzud<Tls13HandshakeMessage>, DataflowContext, Task<flzud<mroem>>> CreateRecordHandler(jamvo context)
            => (record, buffer) => ProcessRecordAsync(record, buffer, context);

        private static async Task<flzud<mroem>> ProcessRecordAsync(flzud<Tls13HandshakeMessage> record, DataflowContext buffer, jamvo context)
        {
            mroem result = context.plhkx;

            flzud<StepResult<HandshakeState, flzud<HandshakeTransition>>> handshakeResult = Tls13ResultHelper.camxz<Tls13HandshakeMessage, HandshakeState, StepResult<HandshakeState, flzud<HandshakeTransition>>>(
                context.zgxau(record, VoidResult.tayck, buffer).fezia, context.avadk, result.rtuib);
            if (!handshakeResult.uuzwo) return (flzud<mroem>)handshakeResult.dubsm;
            result.rtuib = handshakeResult.swmhi.uwdeu;

            flzud<HandshakeTransition> handshakeMessage = handshakeResult.swmhi.fezia;
            if (handshakeMessage.xphpp) return (flzud<mroem>)handshakeMessage.dubsm;

            StepResult<VoidResult, flzud<HandshakeTransition>> incomingResult = context.cbkii(handshakeMessage, VoidResult.tayck, buffer);
            flzud<StepResult<vuavw.gunof, flzud<HandshakeTransition>>> flightResult = Tls13ResultHelper.camxz<HandshakeTransition, vuavw.gunof, StepResult<vuavw.gunof, flzud<HandshakeTransition>>>(
                incomingResult.fezia, context.ospii, result.unuqb);
            if (flightResult.xphpp) return (flzud<mroem>)flightResult.dubsm;
            if (flightResult.swmhi.fezia.xphpp) return (flzud<mroem>)flightResult.swmhi.fezia.dubsm;
            result.unuqb = flightResult.swmhi.uwdeu;

            if (result.unuqb.cavud.Count > 0)
            {
                try
                {
                    await TaskExtensions.zptzx(TaskHelper.wrnqu(result.unuqb.cavud), false);
                }
                catch (Exception exception)
                {
                    ThrowHelper.urqrt(exception);
                    throw;
                }
            }

            flzud<StepResult<VoidResult, flzud<itgee>>> responseResult = Tls13ResultHelper.hawrx<HandshakeTransition, VoidResult, DataflowContext, StepResult<VoidResult, flzud<itgee>>>(
                flightResult.swmhi.fezia, context.xketa, VoidResult.tayck, buffer);
            if (responseResult.uuzwo && responseResult.swmhi.hrcps && responseResult.swmhi.fezia.uuzwo)
            {
                itgee response = responseResult.swmhi.fezia.swmhi;
                result.vaqlk = response != null;
                result.izcsc = response;
            }

            return (flzud<mroem>)result;
        }

        private Func<flzud<qrwuv>, DataflowContext, Task<flzud<itgee>>> CreateOutgoingMessageHandler(Logger log,
            shihk<qrwuv, flzud<qrwuv>> messageConverter,
            Func<qrwuv, fgyks.txpdy, DataflowContext, Task<StepResult<fgyks.txpdy, itgee>>> writeAction,
            Func<flzud<itgee>, VoidResult, DataflowContext, Task<StepResult<VoidResult, flzud<itgee>>>> alertSendAction)
        {
            fgyks.txpdy writeState = default(fgyks.txpdy);

            return async (message, buffer) =>
            {
                try
                {
                    if (message.xphpp)
                    {
                        await TaskExtensions.ebolp(alertSendAction((flzud<itgee>)message.dubsm, VoidResult.tayck, buffer), false);
                        return Tls13ResultHelper.rsrod<itgee>(message.dubsm);
                    }

                    flzud<qrwuv> convertedMessage = messageConverter(message.swmhi);
                    if (convertedMessage.xphpp)
                    {
                        await TaskExtensions.ebolp(alertSendAction((flzud<itgee>)convertedMessage.dubsm, VoidResult.tayck, buffer), false);
                        return Tls13ResultHelper.rsrod<itgee>(convertedMessage.dubsm);
                    }

                    StepResult<fgyks.txpdy, itgee> writeResult = await TaskExtensions.ebolp(writeAction(convertedMessage.swmhi, writeState, buffer), false);
                    writeState = writeResult.uwdeu;
                    return Tls13ResultHelper.pnsdd<itgee>(writeResult.fezia);
                }
                catch (Exception exception)
                {
                    flzud<itgee> failure = tnpgl.vlrbj<itgee>(exception, message.swmhi, log);
                    await TaskExtensions.ebolp(alertSendAction(failure, VoidResult.tayck, buffer), false);
                    return failure;
                }
            };
        }

        public async Task DisposeAsync()
        {
            await TaskExtensions.zptzx(DisposeAsyncCore(), false);
            _isDisposed = true;
        }

        protected virtual Task DisposeAsyncCore()
        {
            _sslExceptionSerializer.Dispose();
            _state.Dispose();
            _messageBufferFactory.Dispose();
            _handshakeConnectionStateFactory.Dispose();
            return TaskHelper.dxwdp;
        }

        protected void ThrowIfDisposed()
        {
            if (_isDisposed) ThrowHelper.xfdoq(GetType());
        }

        private static repnk CreateMessageSerializers(momci binaryRepresentationBufferFactory)
        {
            onidu peerAcceptableProtocolVersions = new onidu();

            return new llzyy(new Dictionary<nkpvi, repnk>()
            {
                {
                    nkpvi.Certificate,
                    new inlxk(peerAcceptableProtocolVersions, binaryRepresentationBufferFactory)
                },
                {
                    nkpvi.CertificateRequest,
                    new tgirj(peerAcceptableProtocolVersions, binaryRepresentationBufferFactory)
                },
                {
                    nkpvi.CertificateVerify,
                    new renng(peerAcceptableProtocolVersions, binaryRepresentationBufferFactory)
                },
                {
                    nkpvi.ClientHello,
                    new azozo(peerAcceptableProtocolVersions, binaryRepresentationBufferFactory)
                },
                {
                    nkpvi.ServerHello,
                    new owddi(peerAcceptableProtocolVersions, binaryRepresentationBufferFactory)
                },
                {
                    nkpvi.EncryptedExtensions,
                    new ambeg(peerAcceptableProtocolVersions, binaryRepresentationBufferFactory)
                },
                {
                    nkpvi.EndOfEarlyData,
                    new kzdug(peerAcceptableProtocolVersions, binaryRepresentationBufferFactory)
                },
                {
                    nkpvi.Finished,
                    new srrde(peerAcceptableProtocolVersions, binaryRepresentationBufferFactory)
                },
                {
                    nkpvi.KeyUpdate,
                    new odhlm(peerAcceptableProtocolVersions, binaryRepresentationBufferFactory)
                },
                {
                    nkpvi.NewSessionTicket,
                    new bmdgc(peerAcceptableProtocolVersions, binaryRepresentationBufferFactory)
                },
            }, peerAcceptableProtocolVersions, binaryRepresentationBufferFactory);
        }

        private static momci CreateMemoryBufferFactory()
        {
            return
                !caubj.omofe
                    ? (momci)new eprpk()
                    : new lcclm();
        }

        private static readonly Func<bkunh> CreatePooledBuffer = bkunh.wjkbr;

        private static readonly Func<DataflowFailure, DataflowContext, Task> CompletedCallback = (alert, buffer) => TaskHelper.dxwdp;

        private static readonly pczeh _instance = new kbbwr(new nfiqc());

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

        private bool _isDisposed;

        private readonly uflfq _sslExceptionSerializer;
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
