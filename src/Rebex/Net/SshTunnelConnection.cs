using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Rebex;
using Rebex.Net;
using Rebex.Net.Servers;
using pririvia;
using TaskExtensions = pririvia.TaskExtensions;

#if REBEX
namespace Rebex.Net
#else
namespace Co.Rebex.Net
#endif
{
    /// <summary>
    /// Represents one tunnel connection using the SSH protocol.
    /// </summary>
	internal class SshTunnelConnection : AsyncServiceBase<SshTunnelConnection>, ITunnelConnection, IDisposable
	{
        private const int LocalServiceThread = 1;
        private const int RemoteServiceThread = 0;
        private const int DefaultTunnelDataBufferSize = 131072;
        private const string ChannelNotSetMessage = "IOutgoingChannel is not set. Call InitializeAsync first.";
        private const string SendQueueName = "Tunnel-SendToSocketQueue";

        /// <summary>
        /// Counts dispose invocations.
        /// </summary>
        private int isDisposed;

        /// <summary>
        /// Subsystem name.
        /// </summary>
        private readonly string subsystemName;

		/// <summary>
		/// Tunnel ID.
		/// </summary>
		private int tunnelId;

		/// <summary>
		/// Type of object the service implements.
		/// </summary>
		private readonly Type objectType;

		/// <summary>
		/// Log writer implementation.
		/// </summary>
		private readonly ILogWriter logWriter;

        // Set once the tunnel shutdown has begun.
        private readonly AtomicFlag stopRequested;

        // Set once the base StopAsync has been called.
        private readonly AtomicFlag baseStopCalled;

		/// <summary>
		/// Socket side of the tunnel.
		/// </summary>
		private readonly ISocketChannel socket;

        private readonly EndPoint remoteEndPointDescription;

        private IOutgoingChannel channel;

        private CancellationTokenSource threadCancellationTokenSource;

        #region Events

        /// <summary>
        /// Occurs when the tunnel is closed.
        /// </summary>
        public event EventHandler<ncsst<Exception>> TunnelClosed;

        #endregion events

        private int remainingBufferSize;

        // Queue of data to process.
        private readonly AsyncQueue<ArraySlice<byte>> toSendQueue;

        private readonly string displayName;

        private readonly TaskSource<pririvia.VoidResult> tunnelStopped;
        private readonly TaskSource<pririvia.VoidResult> tunnelStarted;
        private readonly TaskSource<pririvia.VoidResult> stopCompleted;

        private Task receiveLoopTask;
        private Task sendLoopTask;

        private bool disposed;

        public SshTunnelConnection(
            string subsystemName,
			ISocketChannel channel,
            EndPoint remoteEndPoint,
            int tunnelId,
            Type objectType,
            ILogWriter logWriter)
        {
            if (channel == null)
                throw new ArgumentNullException(nameof(channel));

            if (objectType == null)
                throw new ArgumentNullException(nameof(objectType));

            if (string.IsNullOrEmpty(subsystemName))
                throw new ArgumentException("Value cannot be null or empty.", nameof(subsystemName));

            this.subsystemName = subsystemName;
            this.tunnelId = tunnelId;
            displayName = "Tunnel " + this.tunnelId.ToString();
            this.objectType = objectType;
            stopRequested = new AtomicFlag();
            socket = channel;
            remoteEndPointDescription = remoteEndPoint;
            this.logWriter = logWriter;
            toSendQueue = new AsyncQueue<ArraySlice<byte>>();
            threadCancellationTokenSource = new CancellationTokenSource();
            isDisposed = 0;
            tunnelStopped = new TaskSource<pririvia.VoidResult>();
            tunnelStarted = new TaskSource<pririvia.VoidResult>();
            stopCompleted = new TaskSource<pririvia.VoidResult>();
            baseStopCalled = new AtomicFlag();
            remainingBufferSize = DefaultTunnelDataBufferSize;
            LogWriter = this.logWriter;
            disposed = false;
            receiveLoopTask = sendLoopTask = TaskHelper.CompletedTask;
        }

        /// <summary>
        /// Writes message into the log.
        /// </summary>
        /// <param name="level">Verbosity level.</param>
        /// <param name="message">Messaged to write.</param>
        private void WriteToLog(LogLevel level, string message)
        {
            logWriter.Write(level, objectType, tunnelId, displayName, message);
        }

        private void WriteToLogLocal(LogLevel level, string message)
        {
            if (logWriter == null)
                return;

            if (logWriter.Level > level)
                return;

            WriteToLog(level, message);
        }

        private void WriteToLogLocal(LogLevel level, string fmt, object arg1)
        {
            if (logWriter == null)
                return;

            if (logWriter.Level > level)
                return;

            WriteToLog(level, StringUtil.Format(fmt, arg1));
        }

        private void WriteToLogLocal(
            LogLevel level,
            string fmt,
            object arg1,
            object arg2)
        {
            if (logWriter == null)
                return;

            if (logWriter.Level > level)
                return;

            WriteToLog(level, StringUtil.Format(fmt, arg1, arg2));
        }

        private void WriteToLogLocal(
            LogLevel level,
            string fmt,
            object arg1,
            object arg2,
            object arg3)
        {
            if (logWriter == null)
                return;

            if (logWriter.Level > level)
                return;

            WriteToLog(level, StringUtil.Format(fmt, arg1, arg2, arg3));
        }

        private void WriteToLogLocal(
            LogLevel level,
            string fmt,
            params object[] args)
        {
            if (logWriter == null)
                return;

            if (logWriter.Level > level)
                return;

            WriteToLog(level, StringUtil.Format(fmt, args));
        }

        [Conditional("SSH_CHECKED_BUILD")]
        private void UnusedWriteToLog<TA1>(LogLevel level, string fmt, TA1 arg1)
        {
            if (logWriter == null)
                return;

            if (level < logWriter.Level)
                return;

            WriteToLog(level, StringUtil.Format(fmt, arg1));
        }

        [Conditional("SSH_CHECKED_BUILD")]
        private void UnusedWriteToLog(LogLevel level, string fmt)
        {
            if (logWriter == null)
                return;

            if (level < logWriter.Level)
                return;

            WriteToLog(level, fmt);
        }

        /// <summary>
        /// Gets the remaining size of the tunnel data buffer.
        /// </summary>
        public int TunnelDataBufferSize
        {
            get { return remainingBufferSize; }
        }

        /// <summary>
        /// Gets subsystem name of the current instance.
        /// </summary>
        string ITunnelConnection.ChannelName
        {
            get { return subsystemName; }
        }

        /// <summary>
        /// Gets current <see cref="TunnelId"/> of the <see cref="SshTunnelConnection"/> instance.
        /// </summary>
        public int TunnelId
        {
            get { return tunnelId; }
        }

        /// <summary>
        /// Gets type of object the service implements.
        /// </summary>
        public Type ObjectType
        {
            get { return objectType; }
        }

        /// <summary>
        /// Task that completes when the tunnel has been shut down.
        /// </summary>
        public Task TunnelStopped
        {
            get { return tunnelStopped.Task; }
        }

        /// <summary>
        /// Task that completes when the tunnel has been started.
        /// </summary>
        public Task TunnelStarted
        {
            get { return tunnelStarted.Task; }
        }

        /// <summary>
        /// Initializes tunnel connection.
        /// </summary>
        /// <param name="channel">Channel used to send tunnel data.</param>
        /// <param name="tunnelId">Tunnel Id.</param>
        public Task InitializeAsync(IOutgoingChannel channel, string tunnelId)
        {
            if (channel == null)
                throw new ArgumentNullException(nameof(channel));

            if (this.channel != null)
                throw new InvalidOperationException("Already initialized.");

            ServiceStatus localState = Status;

            if (localState != ServiceStatus.NotStarted)
                throw new InvalidOperationException(StringUtil.Format(
                    "InitializeAsync should be be called only in 'Created' state. Current state: '{0}'.", localState));

            this.channel = channel;

            SshClientChannel clientChannel = channel as SshClientChannel;
            if (clientChannel != null)
                this.tunnelId = clientChannel.LocalChannel;

            WriteToLogLocal(LogLevel.Info, "Started tunnel {0} to remote {1} on SSH channel {2}.", this.tunnelId, remoteEndPointDescription, channel.Id);
            return TaskHelper.CompletedTask;
        }

        public Task StartAsync()
        {
            return StartAsync(CancellationToken.None);
        }

        public override Task StartAsync(CancellationToken cancellationToken)
        {
            if (channel == null)
                throw new InvalidOperationException(ChannelNotSetMessage);

            return base.StartAsync(cancellationToken);
        }

        public Task ReceiveChannelEndOfFileAsync()
        {
            WriteToLogLocal(LogLevel.Debug, "EOF received via SSH channel.");
            ServiceStatus localState = Status;

            if (localState != ServiceStatus.Running)
                WriteToLogLocal(LogLevel.Error, "Ssh Channel EOF received in invalid Tunnel state. {0}. EOF ignored.", localState);

            toSendQueue.Enqueue(ArraySlice<byte>.Empty);
            return TaskHelper.CompletedTask;
        }

        private async Task ProcessReceivedDataFromSocketLoopAsync(CancellationToken token)
        {
            ArraySlice<byte>[] leftovers = null;
            Exception sendException = null;

            try
            {
                await tunnelStarted.Task.ConfigureAwait(false);
                token.ThrowIfCancellationRequested();

                while (true)
                {
                    ArraySlice<byte> data = await toSendQueue.DequeueAsync(token);

                    ArraySlice<byte> item = data;

                    if (item.IsEmpty)
                        break; // here's the exit point - EOF was received

                    int queueItemBytesCount = item.Count;

                    WriteToLogLocal(LogLevel.Verbose, "Passing {0} bytes of data received via SSH channel to a socket.", queueItemBytesCount);
                    await SocketExtensions.SendWithCancellationAsync(socket, item, token).ConfigureAwait(false);
                    WriteToLogLocal(LogLevel.Verbose, "Passed {0} bytes of data received via SSH channel to TCP socket.", queueItemBytesCount);

                    Interlocked.Add(ref this.remainingBufferSize, queueItemBytesCount);
                    await channel.AdjustWindowAsync().ConfigureAwait(false);

                    SharedArrayPool<byte>.Shared.awylk(item.Array, false);
                }
            }
            catch (OperationCanceledException ex)
            {
                sendException = ex;
                WriteToLogLocal(LogLevel.Verbose, "RunSendToSocketAsyncLoop canceled.");
                leftovers = toSendQueue.pootg();
            }
            catch (Exception ex)
            {
                sendException = ex;

                // Catch socket expressions explicitly to log protocol error code
                SocketException sockEx = ex as SocketException;
                if (sockEx != null)
                    WriteToLogLocal(LogLevel.Debug, "Error while sending tunnel data to TCP socket: {0} Error code {1}.", sockEx.Message, sockEx.SocketErrorCode);
                else
                    WriteToLogLocal(LogLevel.Debug, "Error while sending tunnel data to TCP socket: {0}", ex);
            }

            int index = 0;
            try
            {
                if (leftovers != null)
                {
                    // some data has not been processed yet, try to pass it on
                    for (; index < leftovers.Length; index++)
                    {
                        ArraySlice<byte> data = leftovers[index];
                        await SocketExtensions.SendWithCancellationAsync(socket, data, CancellationToken.None).ConfigureAwait(false);
                        WriteToLogLocal(LogLevel.Verbose, "Passed {0} bytes of data received via SSH channel to TCP socket.", data.Count);

                        Interlocked.Add(ref this.remainingBufferSize, data.Count);
                        await channel.AdjustWindowAsync().ConfigureAwait(false);
                    }
                }
            }
            catch (Exception ex)
            {
                // in case of error, just ABANDON the rest of data
                WriteToLogLocal(LogLevel.Verbose, "Error while sending remaining tunnel data to TCP socket after cancellation: {0}", ex);
                WriteToLogLocal(LogLevel.Verbose, "Abandoned tunnel data to TCP socket count: {0}.", leftovers.Length - index);
            }

            await ShutdownAsync(sendException, CloseType.Error).ConfigureAwait(false);
            
            WriteToLogLocal(LogLevel.Debug, "RunSendToSocketLoopAsync finished.");
        }

        public Task ProcessAsync(ArraySlice<byte> data)
        {
            if (data.IsEmpty)
                return TaskHelper.CompletedTask;

            int dataToProcessLength = data.Count;

            if (stopRequested.IsSet)
            {
                WriteToLogLocal(LogLevel.Debug, "Tunnel Stop requested. Data in Process method ignored.");
                return TaskHelper.CompletedTask;
            }

            Interlocked.Add(ref this.remainingBufferSize, -dataToProcessLength);

            Exception sendEx = null;

            try
            {
                toSendQueue.Enqueue(data);
            }
            catch (Exception x)
            {
                sendEx = x;
                WriteToLogLocal(LogLevel.Error, "An error occurred while running ProcessAsync method: {0}", x);
            }

            // rethrow only after the tunnel has been shut down
            if (sendEx != null)
                return TaskExtensions.ContinueOnDefault(ShutdownAsync(sendEx, CloseType.Abort), task => ExceptionHelper.Rethrow(sendEx));

            return TaskHelper.CompletedTask;
        }

        void ITunnelConnection.ReceiveUnparsedReceiveWindowAdjust(string requestName, int wantReply, int wasParsed)
        {
        }

        /// <summary>
        /// Shuts the tunnel down.
        /// </summary>
        /// <param name="exception">Exception that caused the shutdown, if any.</param>
        /// <param name="closeType">Origin of the shutdown.</param>
        private async Task ShutdownAsync(Exception exception, CloseType closeType)
        {
            if (!stopRequested.TrySet())
            {
                if (closeType == CloseType.Error || closeType == CloseType.Shutdown)
                    return;

                await tunnelStopped.Task.ConfigureAwait(false);
                return;
            }

            try
            {
                try
                {
                    tunnelStarted.TrySetCanceled();
                    threadCancellationTokenSource.Cancel();

                    switch (closeType)
                    {
                        case CloseType.Error:
                            await receiveLoopTask.ConfigureAwait(false);
                            break;
                        case CloseType.Shutdown:
                            await sendLoopTask.ConfigureAwait(false);
                            break;
                        default:
                            await TaskHelper.WhenAll(new Task[] { sendLoopTask, receiveLoopTask }).ConfigureAwait(false);
                            break;
                    }

                    try
                    {
                        if (channel != null)
                            await channel.CloseAsync(null).ConfigureAwait(false);
                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        await socket.ShutdownAsync().ConfigureAwait(false);
                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        await socket.DisposeAsync().ConfigureAwait(false);
                    }
                    catch (Exception)
                    {
                    }

                    if (exception is ObjectDisposedException)
                        exception = null;

                    EventHandler<ncsst<Exception>> handler = TunnelClosed;
                    if (handler != null)
                        handler(this, new ncsst<Exception>(exception));

                    WriteToLogLocal(LogLevel.Info, "Closed tunnel {0} on SSH channel {1}.", tunnelId, channel.Id);
                }
                catch (Exception x)
                {
                    WriteToLogLocal(LogLevel.Verbose, "Unexpected exception in ShutdownAsync method: {0}", x);
                }
            }
            finally
            {
                tunnelStarted.TrySetCanceled();
                tunnelStopped.TrySetResult(pririvia.VoidResult.tayck);
            }
        }

        private async Task ReceiveFromSocketLoopAsync(CancellationToken token)
        {
            try
            {
                await tunnelStarted.Task.ConfigureAwait(false);
                token.ThrowIfCancellationRequested();

                var buffer = new byte[65536];
                var bufferSegment = new ArraySegment<byte>(buffer, 0, buffer.Length);

                while (true)
                {
                    var bytesTransferred = await SocketExtensions.ReceiveWithCancellationAsync(socket, bufferSegment, token).ConfigureAwait(false);

                    // EOF
                    if (bytesTransferred == 0)
                    {
                        WriteToLogLocal(LogLevel.Verbose, "EOF received via socket, shutting down tunnel.");
                        break;
                    }

                    WriteToLogLocal(LogLevel.Debug, "Passing {0} bytes of data received via TCP socket to SSH channel.", bytesTransferred);
                    ArraySlice<byte> byteArray = new ArraySlice<byte>(buffer, 0, bytesTransferred);
                    while (!byteArray.IsEmpty)
                    {
                        int number = await channel.SendAsync(byteArray, token).ConfigureAwait(false);
                        WriteToLogLocal(LogLevel.Verbose, "Passed {0} bytes of data received via TCP socket to SSH channel.", number);
                        byteArray = byteArray.Skip(number);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // This is fine - receive or channel operation has been canceled
                WriteToLogLocal(LogLevel.Verbose, "RunReceiveFromSocketLoopAsync canceled.");
            }
            catch (Exception ex)
            {
                try
                {
                    SocketException sockEx = ex as SocketException;
                    if (sockEx != null)
                        WriteToLogLocal(LogLevel.Debug, "Error occured in tunnel receiver: {0} TCP error code {1}.", sockEx.Message, sockEx.SocketErrorCode);
                    else
                    {
                        if (ex is SshException)
                            WriteToLogLocal(LogLevel.Debug, "SSH error occured in tunnel receiver: {0}", ex.Message);
                        else if (ex is OperationCanceledException)
                            WriteToLogLocal(LogLevel.Debug, "Tunnel receiver canceled.");
                        else
                            WriteToLogLocal(LogLevel.Error, "Error occured in tunnel receiver: {0}", ex);
                    }
                }
                catch (Exception x) 
                {
                    WriteToLogLocal(LogLevel.Error, "Error occured in tunnel receiver catch handler): {0}", x);
                }
            } 

            try
            {
                await channel.SendEndOfFileAsync().ConfigureAwait(false);
            }
            catch (Exception x)
            {
                WriteToLogLocal(LogLevel.Error, "Error occured while sending EndOfFileAsync: {0}", x);
            }

            await ShutdownAsync(null, CloseType.Shutdown).ConfigureAwait(false);

            WriteToLogLocal(LogLevel.Debug, "RunReceiveFromSocketLoopAsync finished.");
        }

        /// <summary>
        /// Gets the name of this tunnel.
        /// </summary>
        public override string ServiceName
        {
            get { return displayName; }
        }

		/// <summary>
		/// Releases resources held by the tunnel connection.
		/// </summary>
		protected override async Task CleanupAsync()
		{
            Interlocked.Increment(ref isDisposed);
            await base.CleanupAsync().ConfigureAwait(false);

            tunnelStarted.TrySetCanceled();
            tunnelStopped.TrySetResult(pririvia.VoidResult.tayck);
            toSendQueue.Dispose();

            try
            {
                threadCancellationTokenSource.Dispose();
            }
            catch (ObjectDisposedException)
            {
            }

            GC.SuppressFinalize(this);
            disposed = true;
		}

        /// <summary>
        /// Starts the receiving and sending loops of the tunnel.
        /// </summary>
        protected override Task RunAsync(CancellationToken cancellationToken)
        {
            if (channel == null)
            {
                InvalidOperationException notInitialized = new InvalidOperationException(ChannelNotSetMessage);
                tunnelStarted.TrySetException(notInitialized);
                tunnelStopped.TrySetException(notInitialized);
                return tunnelStopped.Task;
            }

            WriteToLogLocal(LogLevel.Debug, "Starting tunnel.");

            try
            {
                if (cancellationToken.CanBeCanceled)
                    threadCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(threadCancellationTokenSource.Token, cancellationToken);

                CancellationToken token = threadCancellationTokenSource.Token;
                receiveLoopTask = TaskHelper.StartNewUnwrapped(() => ReceiveFromSocketLoopAsync(token));
                sendLoopTask = TaskHelper.StartNewUnwrapped(() => ProcessReceivedDataFromSocketLoopAsync(token));
                tunnelStarted.TrySetResult(pririvia.VoidResult.tayck);
                WriteToLogLocal(LogLevel.Info, "StartAsync method completed.");
            }
            catch (Exception x)
            {
                tunnelStarted.TrySetException(x);
                WriteToLogLocal(LogLevel.Error, "StartAsync method completed with error.{0}", x);
                throw;
            }

            return tunnelStopped.Task;
        }

		/// <summary>
		/// Stops the tunnel connection.
		/// </summary>
		public override async Task StopAsync()
		{
            if (LogWriterInternal.ShouldLog(LogLevel.Verbose))
                LogWriterInternal.WriteLine(LogLevel.Verbose, StringUtil.Format("Entering '{0}' overridden StopAsync method.", ServiceName));

            try
            {
                await ShutdownAsync(null, CloseType.Stop).ConfigureAwait(false);
            }
            catch (Exception x)
            {
                WriteToLogLocal(LogLevel.Error, "An error occured while calling StopTunnelCoreAsync. {0}", x);
            }

            if (baseStopCalled.TrySet())
            {
                try
                {
                    try
                    {
                        await base.StopAsync().ConfigureAwait(false);
                    }
                    catch (Exception x)
                    {
                        WriteToLogLocal(LogLevel.Error, "An error occured while calling AsyncServiceBase.StopAsync. {0}", x);
                    }
                }
                finally
                {
                    stopCompleted.TrySetResult(pririvia.VoidResult.tayck);
                }
            }
            else
            {
                if (LogWriterInternal.ShouldLog(LogLevel.Verbose))
                    LogWriterInternal.WriteLine(LogLevel.Verbose, StringUtil.Format("Base '{0}' StopAsync method already called.", ServiceName));
            }

            if (LogWriterInternal.ShouldLog(LogLevel.Verbose))
                LogWriterInternal.WriteLine(LogLevel.Verbose, StringUtil.Format("Exiting '{0}' overridden StopAsync method.", ServiceName));

            await stopCompleted.Task.ConfigureAwait(false);
		}

        [Conditional("DEBUG")]
        protected void ConfirmObjectNotDisposed()
        {
            if (disposed)
                throw new ObjectDisposedException("Tunnel");
        }
    }
}
