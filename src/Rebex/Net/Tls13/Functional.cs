/*
 * Builds the function that writes outgoing TLS records to a channel. CreateRecordSendFlow returns
 * a wrapper that applies each record's timeout and cancellation token around whichever sender is
 * currently selected. On the first call, InitializeAndSendAsync picks either a plain channel write
 * or a cooperative stream write, stores that choice for later calls, and builds the TRecord
 * context. Both senders send nothing for a null byte slice, log the record at debug level after
 * writing, and return a result built from the context and the record.
 */
using System;
using System.Threading.Tasks;

namespace Rebex.Net.Tls13
{
    internal static class Functional
    {
        /// <summary>
        /// Per-send context carrying the log, the channel and the cooperative stream; the stream is
        /// null when the plain write path was chosen.
        /// </summary>
        internal struct TRecord
        {
            [Preserve]
            public ILog Log;

            [Preserve]
            public IWritableChannel SendChannel;

            [Preserve]
            public CoMutableStream TcpStream;

            /// <summary>
            /// Set only by the constructor, so a default TRecord has IsValid false.
            /// </summary>
            [Preserve]
            public bool IsValid;

            /// <summary>
            /// Log and channel must be non-null, but tcpStream may be null.
            /// </summary>
            public TRecord(ILog log, IWritableChannel sendChannel, CoMutableStream tcpStream)
            {
                if (log == null)
                    throw new ArgumentNullException("log");
                if (sendChannel == null)
                    throw new ArgumentNullException("sendChannel");

                Log = log;
                SendChannel = sendChannel;
                TcpStream = tcpStream;
                IsValid = true;
            }
        }

        public static Func<OutgoingRecord, TRecord, SendControl, Task<TSendResult<TRecord, TWrittenRecord>>> CreateRecordSendFlow(
            IWritableChannel sendChannel,
            ILog logger)
        {
            if (sendChannel == null)
                throw new ArgumentNullException("sendChannel");
            if (logger == null)
                throw new ArgumentNullException("logger");
            // The local functions capture this variable; InitializeAndSendAsync reassigns it, so
            // the sender choice is made once and then shared by every call through the returned
            // delegate.
            Func<OutgoingRecord, TRecord, SendControl, Task<TSendResult<TRecord, TWrittenRecord>>> sendRecordAsync = null;
            sendRecordAsync = InitializeAndSendAsync;

            // Every call goes through the timeout wrapper, which reads sendRecordAsync again each
            // time and so picks up the replacement.
            return SendRecordAsync;

            Task<TSendResult<TRecord, TWrittenRecord>> InitializeAndSendAsync(
                OutgoingRecord record,
                TRecord context,
                SendControl control)
            {
                // The cooperative path is considered only when the UseCooperativeMutableStream
                // flag is set; it first asks a FifoWriteQueue for its adapter stream, then tries
                // the channel itself as that stream.
                CoMutableStream coStream = null;
                if (CooperativeMutableStream.UseCooperativeMutableStream)
                {
                    var queue = sendChannel as FifoWriteQueue;
                    if (queue != null)
                        coStream = queue.AdapterStream<CoMutableStream>();
                    if (coStream == null)
                        coStream = sendChannel as CoMutableStream;
                }

                // From here on later calls skip detection and go straight to the chosen sender,
                // using the context the caller passes rather than building a new one.
                if (coStream == null)
                    sendRecordAsync = WriteToNetworkAsync;
                else
                    sendRecordAsync = CoSendRecordAsync;

                TRecord sendContext = new TRecord(
                    logger,
                    sendChannel,
                    coStream);

                // On this first call the context argument is ignored and the freshly built one is
                // used.
                return sendRecordAsync(record, sendContext, control);
            }

            Task<TSendResult<TRecord, TWrittenRecord>> SendRecordAsync(
                OutgoingRecord record,
                TRecord context,
                SendControl control)
            {
                // Timeout and cancellation token are taken from each record, so they can differ
                // from one record to the next.
                return AsyncHelper.WithTimeout(
                    sendRecordAsync(record, context, control),
                    record.Timeout,
                    record.CancellationToken);
            }
        }

        private static async Task<TSendResult<TRecord, TWrittenRecord>> WriteToNetworkAsync(
            OutgoingRecord record,
            TRecord context,
            SendControl control)
        {
            pririvia.ArraySlice<byte> bytes = record.Bytes;
            // A null slice writes and logs nothing but still returns a normal result.
            if (bytes.IsNull)
                return SendResult.Create<TWrittenRecord, TRecord>(context, record);

            await RecordChannels.WriteAsync(context.SendChannel, bytes).ConfigureAwait(false);

            LogRecordSent(context.Log, record);

            return SendResult.Create<TWrittenRecord, TRecord>(context, record);
        }

        private static async Task<TSendResult<TRecord, TWrittenRecord>> CoSendRecordAsync(
            OutgoingRecord record,
            TRecord context,
            SendControl control)
        {
            pririvia.ArraySlice<byte> remaining = record.Bytes;
            if (remaining.IsNull)
                return SendResult.Create<TWrittenRecord, TRecord>(context, record);

            CoMutableStream stream = context.TcpStream;
            // A write may accept fewer bytes than offered. For 100 bytes where the first write
            // returns 60, Skip(60) leaves 40; the next write of 40 ends the loop.
            int written = await stream.WriteAsync((ArraySegment<byte>)remaining);
            while (written < remaining.Length)
            {
                remaining = remaining.Skip(written);
                written = await stream.WriteAsync((ArraySegment<byte>)remaining);
            }

            LogRecordSent(context.Log, record);

            return SendResult.Create<TWrittenRecord, TRecord>(context, record);
        }

        private static void LogRecordSent(ILog log, OutgoingRecord record)
        {
            // Returning early when debug logging is off also avoids parsing the fragment.
            if (!Log2.IsEnabled(log, LogLevel.Debug))
                return;

            // Only ChangeCipherSpec, Alert and Handshake records produce a log line; any other
            // content type logs nothing.
            switch (record.ContentType)
            {
                case ContentType.ChangeCipherSpec:
                    log.Write(
                        LogLevel.Debug,
                        "TLS",
                        "CipherSpec:ChangeCipherSpec was sent.");
                    break;

                case ContentType.Alert:
                    // A fragment that does not yield an Alert falls back to the generic message
                    // below.
                    var alert = record.Fragment.GetMessage(null) as Alert;

                    if (alert != null)
                    {
                        if (Log2.IsEnabled(log, LogLevel.Debug))
                            Log2.Write(
                                log,
                                LogLevel.Debug,
                                "TLS",
                                "Alert:{0} was sent.",
                                alert.GetDescription());
                    }
                    else
                        log.Write(
                            LogLevel.Debug,
                            "TLS",
                            "Alert:Alert was sent.");

                    break;
                case ContentType.Handshake:
                    // A fragment that does not yield a HandshakeMessage is logged without a
                    // message type.
                    var hsmsg = record.Fragment.GetMessage(null) as HandshakeMessage;

                    if (hsmsg != null)
                    {
                        if (Log2.IsEnabled(log, LogLevel.Debug))
                            Log2.Write(
                                log,
                                LogLevel.Debug,
                                "TLS",
                                "HandshakeMessage:{0} was sent.",
                                hsmsg.Type);
                    }
                    else
                        log.Write(
                            LogLevel.Debug,
                            "TLS",
                            "HandshakeMessage:HandshakeMessage was sent.");
                    break;
            }
        }
    }
}
