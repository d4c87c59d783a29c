namespace pririvia
{
    using System;
    using Rebex.Net.Protocol;

    using System.Diagnostics;
    using System.Threading;
    using System.Threading.Tasks;

    using Rebex;

    internal abstract class PooledService : vitvd, ytzxs
    {
        private const int DisposedFlag = 1;
        private const int ShutdownStartedFlag = 1;
        private const int NotDisposed = 0;
        private const int NotShutdown = 0;
        private const string InvalidTransitionMessage = "Invalid lifecycle. Transition from the state '{0}' to the state {1} is not allowed";
        private const string UnexpectedStateMessage = "Invalid lifecycle. Expected current state '{0}', but was '{1}'.";

        public static readonly ihqgd[] NoDependencies = new ihqgd[0];

        private int disposeCount;
        private int shutdownCount;
        private gnbbi session;
        private wxjie state;
        private readonly object stateLock;
        private readonly myzzp<vyelb> shutdownCompletion = new myzzp<vyelb>();

        protected PooledService(gnbbi session)
        {
            Session = session;
            stateLock = new object();
            state = wxjie.uazcz;
        }

        public abstract string ServiceName { get; }

        public abstract ihqgd[] GetDependencies();

        protected internal abstract Task HandleAsync(PacketType request, jxiyp context, int index);

        protected abstract Task OnShutdownAsync();

        protected gnbbi Session
        {
            get { return session; }
            private set { session = value; }
        }

        public wxjie State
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
            get { return shutdownCompletion.ralkf; }
        }

        public virtual Task StartAsync(CancellationToken cancellationToken)
        {
            TransitionTo(wxjie.sdszn);
            TransitionTo(wxjie.dzdiw);
            return tykzg.dxwdp;
        }

        public virtual async Task StopAsync()
        {
            if (TransitionTo(wxjie.npiqy) == wxjie.uazcz)
            {
                TransitionTo(wxjie.hcmie);
                return;
            }

            await ShutdownAsync().ConfigureAwait(false);
            TransitionTo(wxjie.hcmie);
        }

        protected internal virtual void StartWithSession(gnbbi newSession)
        {
            if (newSession == null)
            {
                throw new ArgumentNullException("session");
            }

            TransitionTo(wxjie.sdszn);
            Session = newSession;
            TransitionTo(wxjie.dzdiw);
        }

        private async Task ShutdownAsync()
        {
            try
            {
                if (Interlocked.Increment(ref shutdownCount) == ShutdownStartedFlag)
                {
                    await OnShutdownAsync().ConfigureAwait(false);
                }
                else
                {
                    await shutdownCompletion.ralkf.ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                Session.sglbh(LogLevel.Verbose, "Unexpected exception in Service Shutdown: {0}", ex);
                shutdownCompletion.oswpx(ex);
            }
            finally
            {
                shutdownCompletion.fsfru(vyelb.tayck);
            }
        }

        public async Task DisposeAsync()
        {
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

        [Conditional("DEBUG")]
        protected void CheckDisposed()
        {
            if (disposeCount >= DisposedFlag)
            {
                throw new ObjectDisposedException("Service");
            }
        }

        private wxjie TransitionTo(wxjie newState)
        {
            wxjie current;
            lock (stateLock)
            {
                current = state;
            }

            if (!IsTransitionAllowed(current, newState))
            {
                throw new InvalidOperationException(fpyaw.glxin(InvalidTransitionMessage, (object)current, (object)newState));
            }

            lock (stateLock)
            {
                if (current != state)
                {
                    throw new InvalidOperationException(fpyaw.glxin(UnexpectedStateMessage, (object)current, (object)newState));
                }

                state = newState;
            }

            return current;
        }

        private static bool IsTransitionAllowed(wxjie from, wxjie to)
        {
            switch (from)
            {
                case wxjie.uazcz:
                    return to == wxjie.sdszn || to == wxjie.npiqy;
                case wxjie.sdszn:
                    return to == wxjie.dzdiw || to == wxjie.btycg;
                case wxjie.dzdiw:
                    return to == wxjie.btycg || to == wxjie.npiqy;
                case wxjie.npiqy:
                    return to == wxjie.hcmie || to == wxjie.btycg;
                case wxjie.hcmie:
                case wxjie.btycg:
                    return false;
                case wxjie.btqon:
                default:
                    throw new ArgumentException(fpyaw.qkhgj("Invalid state {0}", (object)from));
            }
        }
    }
}
