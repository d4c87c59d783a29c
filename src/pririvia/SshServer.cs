/*
 * Runs an SSH listener service that binds a TCP socket, accepts connections in a loop and hands
 * each accepted socket to a runner that starts a session. Session starts that do not finish at
 * once are tracked in a shared set; their completion handler removes them, and the loop waits for
 * any left when it ends. A task completes once the socket is listening, so callers can wait for
 * readiness. The file also defines helpers used by SSH sessions: bit-flag tests, allocator
 * wrappers, a packet buffer that returns its array to a shared pool, a base class for key-exchange
 * and compression settings, and a base class for authentication with single-run async disposal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Rebex.Net.Protocol;
namespace pririvia
{
    /// <summary>
    /// Hosted service whose RunAsync is the accept loop; the listen socket is shared between
    /// RunAsync and CleanupAsync, and whichever clears the field first closes it.
    /// </summary>
    internal class shdyg : Rebex.Net.Servers.AsyncServiceBase<shdyg>
    {
        private const int DefaultBacklog = 16;

        private System.Net.Sockets.Socket listenSocket;
        /// <summary>
        /// Completes at the first accept attempt, or is cancelled or faulted if the loop ends
        /// first; exposed through chlue.
        /// </summary>
        private readonly TaskSource<VoidResult> listeningSource;
        private readonly TaskSource<VoidResult> auxiliarySource;
        /// <summary>
        /// Start tasks from the runner that were still running when returned; OnStartTaskCompleted
        /// removes each one when it finishes.
        /// </summary>
        private readonly fzisp<System.Threading.Tasks.Task> pendingStartTasks;
        /// <summary>
        /// Created once in the constructor and reused for every continuation, so each pending start
        /// does not need a new delegate.
        /// </summary>
        private readonly System.Action<System.Threading.Tasks.Task> startTaskCompletedHandler;

        public const string dnjem = "Ssh2AsyncListener";

        private System.Net.EndPoint endPoint;        

        private xrgle runner;        

        private System.Nullable<int> receiveBufferSize;        

        private System.Nullable<int> sendBufferSize;        

        private System.Nullable<bool> noDelay;        

        private int backlog;        

        private string name;

        public shdyg(System.Net.EndPoint ep, string name, xrgle runner)
        {
            if (ep == null)
                throw new System.ArgumentNullException("ep");
            if (runner == null)
                throw new System.ArgumentNullException("runner");

            // A null name is stored as an empty string.
            uzoei = name ?? string.Empty;
            btxic = ep;
            oonaj = runner;

            mksbk = shdyg.DefaultBacklog;

            if (ep is System.Net.IPEndPoint)
            {
                // The socket is created eagerly here, and RunAsync creates a new one only if a
                // previous run closed it and cleared the field.
                listenSocket = xkxco.fdkjs(ep, true);
            }
            else
            {
                // Only IPEndPoint is accepted, so any other endpoint type fails at construction
                // rather than at start.
                throw new System.ArgumentException("Unknown endpoint type.", "ep");
            }

            listeningSource = new TaskSource<VoidResult>();
            auxiliarySource = new TaskSource<VoidResult>();
            pendingStartTasks = new fzisp<System.Threading.Tasks.Task>();
            startTaskCompletedHandler = OnStartTaskCompleted;
        }

        public override string ServiceName
        {
            get { return dnjem; }
        }

        public System.Threading.Tasks.Task chlue
        {
            get { return listeningSource.Task; }
        }

        public System.Net.EndPoint btxic
        {
            get { return endPoint; }
            private set { endPoint = value; }
        }

        public xrgle oonaj
        {
            get { return runner; }
            private set { runner = value; }
        }

        public System.Nullable<int> bmvzb
        {
            get { return receiveBufferSize; }
            set { receiveBufferSize = value; }
        }

        public System.Nullable<int> iyjsr
        {
            get { return sendBufferSize; }
            set { sendBufferSize = value; }
        }

        public System.Nullable<bool> byasu
        {
            get { return noDelay; }
            set { noDelay = value; }
        }

        public int mksbk
        {
            get { return backlog; }
            set { backlog = value; }
        }

        /// <summary>
        /// True only while the service is running and the listening task has succeeded, that is,
        /// after the first accept attempt has begun.
        /// </summary>
        public bool jhzji
        {
            get { return Status == Rebex.Net.Servers.ServiceStatus.Running && TaskExtensions.IsSucceeded(chlue); }
        }

        public System.Threading.Tasks.Task viwej
        {
            get { return auxiliarySource.Task; }
        }

        public string uzoei
        {
            get { return name; }
            private set { name = value; }
        }

        /// <summary>
        /// Starts the service without a cancellation token, so only stopping the service ends the
        /// loop.
        /// </summary>
        public System.Threading.Tasks.Task slzng()
        {
            return base.StartAsync(System.Threading.CancellationToken.None);
        }

        protected async override System.Threading.Tasks.Task RunAsync(System.Threading.CancellationToken cancellationToken)
        {
            this.listenSocket = this.listenSocket ?? xkxco.fdkjs(this.btxic, true);

            // Buffer sizes are applied only when ArgumentChecks.juqah is false and a value was
            // set; otherwise the socket keeps its defaults.
            if (!ArgumentChecks.juqah)
            {
                int? bufferSize = bmvzb;
                if (bufferSize.HasValue)
                    listenSocket.ReceiveBufferSize = bufferSize.Value;

                bufferSize = iyjsr;
                if (bufferSize.HasValue)
                    listenSocket.SendBufferSize = bufferSize.Value;
            }

            // With no value set, NoDelay is turned on.
            listenSocket.NoDelay = this.byasu ?? true;

            listenSocket.Listen(this.mksbk);
            // Must run after Listen, because only then does LocalEndPoint hold the bound port.
            UpdateEndPointPort();

            bool isFirstAccept = true;
            System.Net.Sockets.Socket client = null;
            try
            {
                while (!cancellationToken.IsCancellationRequested)
                {
                    try
                    {
                        // Wrapping the accept lets cancellation end the wait even while no client
                        // connects.
                        System.Threading.Tasks.Task<System.Net.Sockets.Socket> acceptTask = TaskTimeout.WithCancellation<System.Net.Sockets.Socket>(rhqfd.hnirw(this.listenSocket), cancellationToken);

                        // listeningSource is signalled only once, before the first await, so chlue
                        // completes as soon as the socket is accepting.
                        if (isFirstAccept)
                        {
                            this.listeningSource.TrySetResult(VoidResult.tayck);
                            isFirstAccept = false;
                        }

                        client = await TaskExtensions.ConfigureAwait<System.Net.Sockets.Socket>(acceptTask, false);
                    }
                    catch (System.OperationCanceledException)
                    {
                        // Cancellation is rethrown so the outer handler can cancel listeningSource
                        // and end the loop.
                        throw;
                    }
                    catch (System.Exception acceptError)
                    {
                        // Disposed or socket errors are logged at Debug and other errors at Info;
                        // in both cases the loop goes on to the next accept.
                        if (acceptError is System.ObjectDisposedException || acceptError is System.Net.Sockets.SocketException)
                        {
                            Log(Rebex.LogLevel.Debug, "Incoming connection request aborted.", null);
                        }
                        else
                        {
                            Log(Rebex.LogLevel.Info, "Error while accepting connection.", acceptError);
                        }

                        // Close the handle (if initialized) to prevent socket leakage.
                        if (client != null)
                            client.Close();

                        continue;
                    }
                    try
                    {
                        try
                        {
                            // If the runner's task is already complete it is awaited here, so its
                            // exception reaches the catch below and the client is closed. A task
                            // still running is tracked instead, and its failure is only logged
                            // later by OnStartTaskCompleted.
                            System.Threading.Tasks.Task startTask = this.oonaj.zfhye(client);

                            if (startTask.IsCompleted)
                                await TaskExtensions.ConfigureAwait(startTask, false);
                            else
                            {
                                var pendingTask = TaskExtensions.AsTask(startTask);
                                pendingStartTasks.abexu(pendingTask);
                                TaskExtensions.Forget(TaskExtensions.ContinueOnDefault(pendingTask, startTaskCompletedHandler));
                            }
                        }
                        catch (System.Exception startError)
                        {
                            Log(Rebex.LogLevel.Error, "Error while starting session.", startError);

                            // Close the handle (if initialized) to prevent socket leakage.
                            client.Close();
                        }
                    }
                    finally
                    {
                        // Clearing client stops the outer finally from closing a socket that the
                        // runner now owns.
                        client = null;
                    }
                }
            }
            catch (System.OperationCanceledException)
            {
                // Cancellation leaves listeningSource cancelled, so waiting on chlue throws
                // OperationCanceledException.
                listeningSource.TrySetCanceled();
            }
            catch (System.ObjectDisposedException disposedError)
            {
                listeningSource.TrySetCanceled();

                // Disposal is logged as an error only if the listener had been running and
                // accepting; disposal during shutdown stays silent.
                if (jhzji)
                    Log(Rebex.LogLevel.Error, "Listener was unexpectedly disposed.", disposedError);
            }
            catch (System.Exception fatalError)
            {
                listeningSource.TrySetException(fatalError);
                Log(Rebex.LogLevel.Error, "Fatal error while accepting connections.", fatalError);
            }
            finally
            {
                // TrySetCanceled has no effect if the source already completed, so an earlier
                // success or fatal exception is kept.
                listeningSource.TrySetCanceled();

                var listener = this.listenSocket;
                // The CompareExchange clears the field before closing, so this block and
                // CleanupAsync never both close the same socket. Shutdown errors are ignored
                // because Close must still run.
                if (listener != null && (listener = System.Threading.Interlocked.CompareExchange<System.Net.Sockets.Socket>(ref this.listenSocket, null, listener)) != null)
                {
                    try
                    {
                        listener.Shutdown(System.Net.Sockets.SocketShutdown.Both);
                    }
                    catch
                    {
                    }
                    listener.Close();
                }

                if (client != null)
                    client.Close();
            }

            try
            {
                // Takes a snapshot of pending starts, clears the set and waits for all of them;
                // any failure is logged and not rethrown, so the run still ends normally.
                if (this.pendingStartTasks.sgmlv > 0)
                {
                    System.Threading.Tasks.Task[] pending = this.pendingStartTasks.bzjwa();
                    this.pendingStartTasks.ofynl();

                    await TaskExtensions.ConfigureAwait(TaskHelper.WhenAll(pending), false);
                }
            }
            catch (System.Exception waitError)
            {
                Log(Rebex.LogLevel.Error, "Error while waiting for pending Start tasks: {0}", waitError);
            }
        }

        /// <summary>
        /// Runs base cleanup first and then closes the listener only if RunAsync has not already
        /// done so.
        /// </summary>
        protected async override System.Threading.Tasks.Task CleanupAsync()
        {
            await TaskExtensions.ConfigureAwait(base.CleanupAsync(), false);

            var listener = this.listenSocket;
            if (listener != null && (listener = System.Threading.Interlocked.CompareExchange<System.Net.Sockets.Socket>(ref this.listenSocket, null, listener)) != null)
                listener.Close();
        }

        /// <summary>
        /// Exceptions from the runner's logger are swallowed so that a logging failure cannot break
        /// the accept loop or its error handling.
        /// </summary>
        private void Log(Rebex.LogLevel level, string message, System.Exception exception)
        {
            try
            {
                this.oonaj.pezkn(level, message, exception);
            }
            catch
            {
            }
        }

        private void UpdateEndPointPort()
        {
            // configured is the same object that was passed to the constructor, so the change
            // below is also seen by whoever holds that endpoint.
            System.Net.IPEndPoint configured = this.btxic as System.Net.IPEndPoint;
            System.Net.IPEndPoint actual = this.listenSocket.LocalEndPoint as System.Net.IPEndPoint;
            if (configured is object && actual is object && configured.Port == 0)
                configured.Port = actual.Port;
        }

        private void OnStartTaskCompleted(System.Threading.Tasks.Task task)
        {
            // A cancelled task has a null Exception, so the Debug message then shows no exception
            // text.
            if (task.IsFaulted || task.IsCanceled)
            {
                var exception = task.Exception;
                wqyof.ibqam(Rebex.LogLevel.Debug, StringUtil.Format("{0}: Start task failed with the exception: {1}", ServiceName, exception));
            }

            pendingStartTasks.wouml(task);
        }
    }

    internal static class fnbvx
    {

        public static bool yiogr = true;

        public static bool cxeon = true;

    }

    /// <summary>
    /// Holds one shared sfozp instance for each allocator type, so callers use the same wrapper;
    /// ghngu is always false.
    /// </summary>
    internal sealed class puewb
    {

        public static sfozp<SharedArrayPoolAllocator<byte>> obwmu => hxnmn;

        public static sfozp<jdwds<byte>> xjzgz => fdcfr;

        public static bool ghngu => false;

        private static readonly sfozp<SharedArrayPoolAllocator<byte>> hxnmn = new sfozp<SharedArrayPoolAllocator<byte>>();

        private static readonly sfozp<jdwds<byte>> fdcfr = new sfozp<jdwds<byte>>();
    }

    /// <summary>
    /// T0 is a struct, and default(T0) creates a fresh value on each call, so the wrapper forwards
    /// allocation and release without keeping any allocator state between calls.
    /// </summary>
    internal sealed class sfozp<T0>
         where T0 : struct, uypao<byte>
    {

        public byte[] fagxr(int length)
        {
            var allocator = default(T0);
            return allocator.hfjrv(length);
        }

        public void qxkfd(byte[] buffer)
        {
            var allocator = default(T0);
            allocator.dfexi(buffer);
        }
    }

    /// <summary>
    /// Each test returns true when any bit of the given kqsby value is set in flags, so a multi-bit
    /// value counts as present even when only part of it matches.
    /// </summary>
    internal static class gdeht
    {

        public static bool zfvbx(this kqsby flags)
        {
            return zmbrf(flags, kqsby.eycvf);
        }

        public static bool xlyat(this kqsby flags)
        {
            return zmbrf(flags, kqsby.smfna);
        }

        public static bool lpfkr(this kqsby flags)
        {
            return zmbrf(flags, kqsby.ejsax);
        }

        private static bool zmbrf(kqsby flags, kqsby flag)
        {
            return (flags & flag) != 0;
        }
    }

    /// <summary>
    /// Packet buffer whose Dispose hands its backing array to the shared SharedArrayPoolAllocator
    /// pool, so the array must not be used after disposal.
    /// </summary>
    internal class epidi : Rebex.Net.Protocol.PacketBuffer
    {

        public epidi()
        {
        }

        public epidi(byte[] buffer)
            : base(buffer)
        {
        }

        public epidi(byte[] buffer, int length)
            : base(buffer, length)
        {
        }

        public epidi(ArraySlice<byte> data)
            : base(data)
        {
        }

        /// <summary>
        /// Passes the data to efctj and returns the same instance, so calls can be chained.
        /// </summary>
        public epidi eygby(ArraySlice<byte> data)
        {
            efctj(data);
            return this;
        }

        public override void Dispose()
        {
            var buffer = ijcdu();

            // An empty buffer has no array to give back, so nothing goes to the pool.
            if (buffer.IsEmpty)
                return;

            puewb.obwmu.qxkfd(buffer.Array);
        }
    }

    /// <summary>
    /// Answers SSH negotiation queries from the SshParameters that lmyue returns. Each call reads
    /// lmyue again, so parameter changes apply to later queries. Virtual members that throw
    /// NotSupportedException must be overridden before they are used.
    /// </summary>
    internal abstract class ejqie : dtxsw
    {

        public bool bqjsm
        {
            get { return lmyue().UseStrictKeyExchange; }
        }

        protected abstract Rebex.Net.SshParameters lmyue();

        public abstract string[] fwskr(string name);

        public virtual string[] wnfvj()
        {
            return lmyue().tsecu(Rebex.Net.SshHostKeyAlgorithm.Any, Rebex.Net.SshHostKeyAlgorithm.Any, 4096);
        }

        public virtual pgvzi qgoeh(string name)
        {
            throw new System.NotSupportedException();
        }

        public string[] ahsho(string name)
        {
            return lmyue().hzbrt(name);
        }

        /// <summary>
        /// A null name returns null instead of building zvfnd with current parameters.
        /// </summary>
        public zvfnd fkrvb(string name, bool flag)
        {
            if (name == null)
                return null;

            var parameters = this.lmyue();
            return new zvfnd(name, flag, parameters);
        }

        public string[] wbrbq(string name)
        {
            return lmyue().cwjqc(name);
        }

        public hqnmd xfweg(string name)
        {
            return hqnmd.hmqsj(name);
        }

        /// <summary>
        /// Maps a key-exchange name to its hash by the name's suffix; for example,
        /// "curve25519-sha256" gives SHA256 and "ecdh-sha2-nistp521" gives SHA512. Unlisted names
        /// return null.
        /// </summary>
        public Rebex.Security.Cryptography.HashingAlgorithm fodas(string keyExchangeAlgorithm)
        {
            Rebex.Security.Cryptography.HashingAlgorithmId algorithmId;
            switch (keyExchangeAlgorithm)
            {
                case "diffie-hellman-group1-sha1":
                case "diffie-hellman-group14-sha1":
                case "diffie-hellman-group-exchange-sha1":
                    algorithmId = Rebex.Security.Cryptography.HashingAlgorithmId.SHA1;
                    break;

                case "ecdh-sha2-nistp256":
                case "ecdh-sha2-1.3.132.0.10":
                case "curve25519-sha256":
                case "curve25519-sha256@libssh.org":
                case "mlkem768x25519-sha256":
                case "mlkem768nistp256-sha256":
                case "diffie-hellman-group-exchange-sha256":
                case "diffie-hellman-group14-sha256":
                    algorithmId = Rebex.Security.Cryptography.HashingAlgorithmId.SHA256;
                    break;

                case "ecdh-sha2-nistp384":
                case "mlkem1024nistp384-sha384":
                    algorithmId = Rebex.Security.Cryptography.HashingAlgorithmId.SHA384;
                    break;

                case "ecdh-sha2-nistp521":
                case "diffie-hellman-group15-sha512":
                case "diffie-hellman-group16-sha512":
                case "diffie-hellman-group17-sha512":
                case "diffie-hellman-group18-sha512":
                    algorithmId = Rebex.Security.Cryptography.HashingAlgorithmId.SHA512;
                    break;

                default: return null;
            }

            return new Rebex.Security.Cryptography.HashingAlgorithm(algorithmId);
        }

        public string[] effpt()
        {
            var parameters = lmyue();
            var methods = new System.Collections.Generic.List<string>();
            // "none" is always offered first, and "zlib" is added only when compression is
            // enabled.
            methods.Add("none");
            if (parameters.Compression)
                methods.Add("zlib");
            return methods.ToArray();
        }

        public System.Nullable<int> ibinu(string compression)
        {
            // Only "zlib" has a level; "none" or any other name yields null.
            if (compression != "zlib")
                return null;
            else
                return new System.Nullable<int>(lmyue().CompressionLevel);
        }

        public string[] xmfhm()
        {
            return lmyue().afvgk();
        }

        public virtual bool aqjoa(int size, out Rebex.Security.Cryptography.DiffieHellmanParameters parameters)
        {
            throw new System.NotSupportedException();
        }

        public virtual int[] iguve()
        {
            throw new System.NotSupportedException();
        }
    }

    /// <summary>
    /// Base for authentication methods; the constants are the SSH method names, and disposal runs
    /// bnsxo at most once.
    /// </summary>
    internal abstract class hpphe : ytzxs
    {
        public const string tsenm = "none";

        public const string vdfqh = "keyboard-interactive";

        public const string itrrc = "password";

        public const string rsike = "publickey";

        public const string fatby = "gssapi-with-mic";

        private const int NotDisposed = 0;

        private const int Disposed = 1;

        private int disposeState;

        public abstract System.Threading.Tasks.Task<bool> dvqhw(PacketType context, PacketStream payload);

        public abstract PooledService gmxdl();

        public virtual System.Threading.Tasks.Task xgnbe()
        {
            return TaskHelper.CompletedTask;
        }

        public virtual string ttsyx
        {
            get { return null; }
        }

        public async System.Threading.Tasks.Task DisposeAsync()
        {
            // Only the first call raises the counter to Disposed and runs bnsxo; later or
            // concurrent calls see higher values and do nothing.
            if (Interlocked.Increment(ref this.disposeState) == Disposed)
            {
                await TaskExtensions.ConfigureAwait(bnsxo(), false);
                GC.SuppressFinalize(this);
            }
        }

        protected virtual System.Threading.Tasks.Task bnsxo()
        {
            return TaskHelper.ZeroDelay;
        }

        /// <summary>
        /// Calls to this check are removed from non-DEBUG builds. Because the state is set before
        /// bnsxo finishes, it throws from the start of the first DisposeAsync onward.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        protected void gfsto()
        {
            if (this.disposeState >= Disposed)
                throw new System.ObjectDisposedException("Authentication");
        }
    }
}
