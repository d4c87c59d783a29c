/*
 * Runs a subclass's RunAsync body under a fixed lifecycle: NotStarted, Starting, Running,
 * Stopping, Stopped, with Faulted set whenever StartAsync or StopAsync throws. StartAsync checks
 * and moves the status, starts RunAsync on a task with a stop token, and surfaces an immediate
 * failure of that task. StopAsync cancels the token, waits for the task and finishes the
 * transition. CleanupAsync, reached through DisposeAsync or Dispose, runs at most once, stops a
 * running service and disposes the token sources and m_cleanup. Every status change is made inside
 * a scope entered on m_cleanup.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using LogWriter = pririvia.Logger;
using pririvia;

namespace Rebex.Net.Servers
{
	/// <summary>
	/// Serves as a base class for service implementations based on <see cref="AsyncServiceBase"/> lifecycle.
	/// </summary>
	internal abstract class AsyncServiceBase : IAsyncService, IAsyncDisposable
	{
		/// <summary>
		/// An error message used for AsyncServiceBase lifecycle <see cref="InvalidOperationException"/>.
		/// </summary>
		private const string LifecycleErrorMessage = "Invalid AsyncServiceBase lifecycle.";

		private ServiceStatus m_status;
		private readonly CleanupHelper m_cleanup;
		/// <summary>
		/// Keeps only the first exception passed to SwitchStateOnException; later ones leave it
		/// unchanged.
		/// </summary>
		private Exception m_taskException;
		private Task m_processingTask;
		/// <summary>
		/// Set only when StartAsync receives a token that can be canceled; CleanupAsync disposes it
		/// when present.
		/// </summary>
		private CancellationTokenSource m_externalStopRequestCancellationTokenSource;
		private LogWriter m_logWriter;
		private bool m_disposed;

		/// <summary>
		/// Gets a service name.
		/// </summary>
		public abstract string ServiceName { get; }

		/// <summary>
		/// The service's run routine.
		/// </summary>
		/// <param name="stopToken">The token to notify service that it should exit.</param>
		protected abstract Task RunAsync(CancellationToken stopToken);

		/// <summary>
		/// Initializes the instance.
		/// </summary>
		protected AsyncServiceBase()
			: this(new LogWriter(typeof(AsyncServiceBase)))
		{
			CancellationTokenSource = new CancellationTokenSource();
			m_status = ServiceStatus.NotStarted;
			m_cleanup = new CleanupHelper();
			m_logWriter = new LogWriter(typeof(AsyncServiceBase));
			m_disposed = false;
		}

		internal AsyncServiceBase(LogWriter logWriter)
		{
			logWriter = logWriter ?? new LogWriter(typeof(AsyncServiceBase));
			CancellationTokenSource = new CancellationTokenSource();
			m_status = ServiceStatus.NotStarted;
			m_cleanup = new CleanupHelper();
			m_logWriter = logWriter;
		}

		/// <summary>
		/// Gets current service <see cref="ServiceStatus"/>.
		/// </summary>
		public ServiceStatus Status => m_status;

		/// <summary>
		/// Provides a <see cref="CancellationToken"/> capable of stopping a service.
		/// </summary>
		protected CancellationTokenSource CancellationTokenSource { get; private set; }

		/// <summary>
		/// Starts the service.
		/// </summary>
		/// <param name="stopToken">A <see cref="CancellationToken"/> to cancel the service lifetime operation.</param>
		public virtual async Task StartAsync(CancellationToken stopToken)
		{
			Exception exception = null;

			try
			{
				if (LogWriterInternal.ShouldLog(LogLevel.Debug))
					LogWriterInternal.WriteLine(LogLevel.Debug, StringUtil.Format("Entering '{0}' StartAsync method.", ServiceName));

				await ChangeStateAsync(ServiceStatus.NotStarted, ServiceStatus.Starting)
					.ConfigureAwait(false);

				// RunAsync gets the internal token when stopToken cannot be canceled. Otherwise it
				// gets a token linked to both, so either StopAsync's Cancel or the caller's token
				// can stop it.
				var cancellationTokenSource = CancellationTokenSource;
				if (stopToken.CanBeCanceled)
					m_externalStopRequestCancellationTokenSource =
						cancellationTokenSource =
							CancellationTokenSource.CreateLinkedTokenSource(
								CancellationTokenSource.Token, stopToken);

				m_processingTask = TaskHelper.StartNewUnwrapped(() => RunAsync(cancellationTokenSource.Token));

				// The status becomes Running as soon as the task is started, without waiting for
				// RunAsync to finish.
				await ChangeStateAsync(ServiceStatus.Starting, ServiceStatus.Running)
					.ConfigureAwait(false);

				// If the processing task has already failed or was canceled, propagate its outcome.
				if (m_processingTask.IsFaulted || m_processingTask.IsCanceled)
					await m_processingTask.ConfigureAwait(false);

				if (LogWriterInternal.ShouldLog(LogLevel.Debug))
					LogWriterInternal.WriteLine(LogLevel.Debug, StringUtil.Format("Exiting '{0}' StartAsync method. Success.", ServiceName));
			}
			catch (Exception ex)
			{
				LogWriterInternal.WriteLine(LogLevel.Error, StringUtil.Format("Exiting '{0}' StartAsync method. Exception: {1}", ServiceName, ex));

				exception = ex;
			}

			// On any failure the status is set to Faulted first, and the original exception is
			// then rethrown to the caller.
			if (exception != null)
			{
				await SwitchStateOnException(exception)
					.ConfigureAwait(false);

				ExceptionHelper.Rethrow(exception);
			}
		}

		/// <summary>
		/// Stops the service.
		/// </summary>
		public virtual async Task StopAsync()
		{
			Exception exception = null;

			try
			{
				if (LogWriterInternal.ShouldLog(LogLevel.Debug))
					LogWriterInternal.WriteLine(LogLevel.Debug, StringUtil.Format("Entering '{0}' StopAsync method.", ServiceName));

				// Stopping is allowed only from Running. A second StopAsync finds Stopped,
				// ChangeStateAsync throws InvalidOperationException, and the catch below sets the
				// status to Faulted.
				await ChangeStateAsync(ServiceStatus.Running, ServiceStatus.Stopping)
					.ConfigureAwait(false);

				CancellationTokenSource.Cancel();

				// A failure or cancellation of RunAsync, such as one raised in response to the
				// Cancel above, is only logged at Debug level, so the service still reaches
				// Stopped.
				try
				{
					await m_processingTask.ConfigureAwait(false);
				}
				catch (Exception ex)
				{
					LogWriterInternal.WriteLine(LogLevel.Debug, StringUtil.Format("Awaiting of processing task failed. Exception: {0}", ex));
				}

				await ChangeStateAsync(ServiceStatus.Stopping, ServiceStatus.Stopped)
					.ConfigureAwait(false);

				if (LogWriterInternal.ShouldLog(LogLevel.Debug))
					LogWriterInternal.WriteLine(LogLevel.Debug, StringUtil.Format("Exiting '{0}' StopAsync method. Success.", ServiceName));
			}
			catch (Exception ex)
			{
				LogWriterInternal.WriteLine(LogLevel.Error, StringUtil.Format("Exiting '{0}' StopAsync method. Exception: {1}", ServiceName, ex));

				exception = ex;
			}

			if (exception != null)
			{
				await SwitchStateOnException(exception)
					.ConfigureAwait(false);

				ExceptionHelper.Rethrow(exception);
			}
		}

		public virtual ILogWriter LogWriter
		{
			get => LogWriterInternal.Writer;
			set => LogWriterInternal.Writer = value;
		}

		internal virtual LogWriter LogWriterInternal
		{
			get => m_logWriter;
			set => m_logWriter = value;
		}

		#region IDisposable Members
		/// <summary>
		/// Releases resources.
		/// </summary>
		public async ValueTask DisposeAsync()
		{
			await CleanupAsync().ConfigureAwait(false);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases resources and waits until that is done.
		/// </summary>
		public void Dispose()
		{
			// Blocks the calling thread until the asynchronous cleanup has finished.
			DisposeAsync().AsTask().GetAwaiter().GetResult();
		}

		protected virtual async Task CleanupAsync()
		{
			ServiceStatus status;
			// The status snapshot and the disposed flag are read and set in the same scope, so
			// only the first call gets past this block; later calls return early.
			using (await m_cleanup.EnterSurroundedByCleanupAsync().ConfigureAwait(false))
			{
				status = m_status;
				if (m_disposed)
					return;

				m_disposed = true;
			}

			// Canceling here happens before any StopAsync call, so RunAsync is already asked to
			// exit when StopAsync waits for it.
			CancellationTokenSource.Cancel();

			// Only a service seen as Running is stopped. StopAsync errors go to Trace and are not
			// rethrown, so the token sources and m_cleanup are still disposed.
			if (status == ServiceStatus.Running)
			{
				try
				{
					await StopAsync().ConfigureAwait(false);
				}
				catch (Exception exception)
				{
					Trace.WriteLine(exception);
				}
			}

			CancellationTokenSource.Dispose();
			m_externalStopRequestCancellationTokenSource?.Dispose();
			m_cleanup.Dispose();
		}

		/// <summary>
		/// Calls to this method are removed from builds without the DEBUG symbol.
		/// </summary>
		[Conditional("DEBUG")]
		protected void AssertNotDisposed()
		{
			if (m_disposed)
				throw new ObjectDisposedException(ServiceName);
		}
		#endregion

		private async Task SwitchStateOnException(Exception serviceException)
		{
			using (await m_cleanup.EnterSurroundedByCleanupAsync().ConfigureAwait(false))
			{
				m_status = ServiceStatus.Faulted;

				if (m_taskException == null)
					m_taskException = serviceException;
			}
		}

		/// <summary>
		/// Compare-and-set on the status: if the current status is not fromState, it is left
		/// unchanged and InvalidOperationException is thrown.
		/// </summary>
		private async Task ChangeStateAsync(ServiceStatus fromState, ServiceStatus toState)
		{
			using (await m_cleanup.EnterSurroundedByCleanupAsync().ConfigureAwait(false))
			{
				if (m_status != fromState)
				{
					throw new InvalidOperationException(LifecycleErrorMessage);
				}
				else
				{
					m_status = toState;
				}
			}
		}
	}
}
