/*
 * Base for services that follow a fixed lifecycle guarded by a lock: NotStarted, Starting,
 * Running, Stopping, Stopped, with Faulted reachable from the middle states. Start and stop calls
 * move the state through TransitionTo, which checks each step against a transition table and
 * rejects any other. Stopping and disposing both lead into one shutdown path that runs the
 * subclass's OnShutdownAsync at most once, while later callers wait on a shared completion task.
 * Subclasses supply the name, dependencies, request handling and shutdown work.
 */
namespace pririvia
{
    using System;
    using Rebex.Net.Protocol;

    using System.Diagnostics;
    using System.Threading;
    using System.Threading.Tasks;

    using Rebex;
    using Rebex.Net.Servers;

    internal abstract class PooledService : IAsyncService, ytzxs
    {
        private const int DisposedFlag = 1;
        private const int ShutdownStartedFlag = 1;
        private const int NotDisposed = 0;
        private const int NotShutdown = 0;
        private const string InvalidTransitionMessage = "Invalid lifecycle. Transition from the state '{0}' to the state {1} is not allowed";
        private const string UnexpectedStateMessage = "Invalid lifecycle. Expected current state '{0}', but was '{1}'.";

        /// <summary>
        /// Shared empty array that subclasses can return from GetDependencies when they depend on
        /// nothing.
        /// </summary>
        public static readonly ihqgd[] NoDependencies = new ihqgd[0];

        /// <summary>
        /// Both counters are raised with Interlocked, and only the call that takes a counter from 0
        /// to 1 does the guarded work.
        /// </summary>
        private int disposeCount;
        private int shutdownCount;
        private gnbbi session;
        private ServiceStatus state;
        private readonly object stateLock;
        /// <summary>
        /// Completed by the first shutdown. It is exposed as ShutdownCompletion and awaited by
        /// callers that arrive while a shutdown is already under way.
        /// </summary>
        private readonly TaskSource<VoidResult> shutdownCompletion = new TaskSource<VoidResult>();

        protected PooledService(gnbbi session)
        {
            Session = session;
            stateLock = new object();
            state = ServiceStatus.NotStarted;
        }

        public abstract string ServiceName { get; }

        public abstract ihqgd[] GetDependencies();

        protected internal abstract Task HandleAsync(PacketType request, PacketStream context, int index);

        protected abstract Task OnShutdownAsync();

        protected gnbbi Session
        {
            get { return session; }
            private set { session = value; }
        }

        public ServiceStatus Status
        {
            get
            {
                lock (stateLock)
                {
                    return state;
                }
            }
        }

        public ILogWriter LogWriter
        {
            get { return Session.yytnh; }
            set { Session.yytnh = value; }
        }

        public Task ShutdownCompletion
        {
            get { return shutdownCompletion.Task; }
        }

        public virtual Task StartAsync(CancellationToken cancellationToken)
        {
            // Two separate steps, so a call from any state other than NotStarted fails at Starting
            // before Running is ever set.
            TransitionTo(ServiceStatus.Starting);
            TransitionTo(ServiceStatus.Running);
            return TaskHelper.CompletedTask;
        }

        public virtual async Task StopAsync()
        {
            // TransitionTo returns the previous state. A service that never started goes straight
            // to Stopped without running any shutdown work.
            if (TransitionTo(ServiceStatus.Stopping) == ServiceStatus.NotStarted)
            {
                TransitionTo(ServiceStatus.Stopped);
                return;
            }

            await ShutdownAsync().ConfigureAwait(false);
            TransitionTo(ServiceStatus.Stopped);
        }

        protected internal virtual void StartWithSession(gnbbi newSession)
        {
            if (newSession == null)
            {
                throw new ArgumentNullException("session");
            }

            TransitionTo(ServiceStatus.Starting);
            // The session is replaced only after the move to Starting succeeds, so a rejected
            // start leaves the old session in place.
            Session = newSession;
            TransitionTo(ServiceStatus.Running);
        }

        private async Task ShutdownAsync()
        {
            try
            {
                // For example, the first caller sees 1 and runs OnShutdownAsync, while a second
                // caller sees 2 and waits for the first to finish.
                if (Interlocked.Increment(ref shutdownCount) == ShutdownStartedFlag)
                {
                    await OnShutdownAsync().ConfigureAwait(false);
                }
                else
                {
                    await shutdownCompletion.Task.ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                Session.sglbh(LogLevel.Verbose, "Unexpected exception in Service Shutdown: {0}", ex);
                // Once an exception is set here, the TrySetResult in finally has no effect, so
                // waiters observe the failure.
                shutdownCompletion.TrySetException(ex);
            }
            finally
            {
                shutdownCompletion.TrySetResult(VoidResult.tayck);
            }
        }

        public async Task DisposeAsync()
        {
            // Only the first call disposes. Later calls return at once and do not wait for the
            // first call to finish.
            if (Interlocked.Increment(ref disposeCount) != DisposedFlag)
            {
                return;
            }

            await DisposeCoreAsync().ConfigureAwait(false);
            GC.SuppressFinalize(this);
        }

        protected virtual async Task DisposeCoreAsync()
        {
            await ShutdownAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Calls to this method are compiled only in DEBUG builds.
        /// </summary>
        [Conditional("DEBUG")]
        protected void CheckDisposed()
        {
            if (disposeCount >= DisposedFlag)
            {
                throw new ObjectDisposedException("Service");
            }
        }

        private ServiceStatus TransitionTo(ServiceStatus newState)
        {
            ServiceStatus current;
            lock (stateLock)
            {
                current = state;
            }

            // The check runs outside the lock. The second lock confirms that no other thread
            // changed the state in the meantime, and throws if one did.
            if (!IsTransitionAllowed(current, newState))
            {
                throw new InvalidOperationException(StringUtil.Format(InvalidTransitionMessage, current, newState));
            }

            lock (stateLock)
            {
                if (current != state)
                {
                    throw new InvalidOperationException(StringUtil.Format(UnexpectedStateMessage, current, newState));
                }

                state = newState;
            }

            return current;
        }

        private static bool IsTransitionAllowed(ServiceStatus from, ServiceStatus to)
        {
            // Stopped and Faulted are terminal states. Disposed or an unknown value throws an
            // ArgumentException rather than just refusing the transition.
            switch (from)
            {
                case ServiceStatus.NotStarted:
                    return to == ServiceStatus.Starting || to == ServiceStatus.Stopping;
                case ServiceStatus.Starting:
                    return to == ServiceStatus.Running || to == ServiceStatus.Faulted;
                case ServiceStatus.Running:
                    return to == ServiceStatus.Faulted || to == ServiceStatus.Stopping;
                case ServiceStatus.Stopping:
                    return to == ServiceStatus.Stopped || to == ServiceStatus.Faulted;
                case ServiceStatus.Stopped:
                case ServiceStatus.Faulted:
                    return false;
                case ServiceStatus.Disposed:
                default:
                    throw new ArgumentException(StringUtil.Format("Invalid state {0}", from));
            }
        }
    }
}
