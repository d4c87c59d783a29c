using System;
using System.Threading;
using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// The lifetime of an SSH session: whether it started, whether its send and receive sides are
	/// open, whether the disconnect message went out, and the stop and dispose that end it, each
	/// with a task that completes when it is done.
	/// </summary>
	internal sealed class nsnfo
	{
		private const string SendClosedMessage = "Could not send data. (Send) channel is invalid/disposed.";

		private readonly object syncRoot = new object();

		private readonly TaskCompletionSource<bool> stopped = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

		private readonly TaskCompletionSource<bool> disposed = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

		private readonly TaskCompletionSource<bool> closed = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

		private bool started;

		private bool sendClosed;

		private bool receiveClosed;

		private Exception sendCloseReason;

		private int disconnectSent;

		private int stopStarted;

		private int disposeStarted;

		private Optional<Exception> stopCause;

		/// <summary>
		/// Marks the session as started.
		/// </summary>
		public void jbiny()
		{
			lock (this.syncRoot)
			{
				this.started = true;
			}
		}

		/// <summary>
		/// Gets a task that completes when the session has stopped.
		/// </summary>
		public Task hosob
		{
			get { return this.stopped.Task; }
		}

		/// <summary>
		/// Gets a task that completes when the session has been disposed.
		/// </summary>
		public Task wbkho
		{
			get { return this.disposed.Task; }
		}

		/// <summary>
		/// Gets a task that completes when both sides of the session are closed.
		/// </summary>
		public Task nvysw
		{
			get { return this.closed.Task; }
		}

		/// <summary>
		/// Gets or sets why the session stopped.
		/// </summary>
		public Optional<Exception> ynirg
		{
			get
			{
				lock (this.syncRoot)
				{
					return this.stopCause;
				}
			}
			set
			{
				lock (this.syncRoot)
				{
					this.stopCause = value;
				}
			}
		}

		/// <summary>
		/// Gets whether packets may be sent: the session started and its send side is open.
		/// </summary>
		public bool qkbue
		{
			get
			{
				lock (this.syncRoot)
				{
					return this.started && !this.sendClosed;
				}
			}
		}

		/// <summary>
		/// Gets whether the receive side is open.
		/// </summary>
		public bool vavxr
		{
			get
			{
				lock (this.syncRoot)
				{
					return !this.receiveClosed;
				}
			}
		}

		/// <summary>
		/// Gets whether the session is stopping or stopped.
		/// </summary>
		public bool cjuzj
		{
			get { return Volatile.Read(ref this.stopStarted) != 0; }
		}

		/// <summary>
		/// Gets whether the disconnect message has been sent.
		/// </summary>
		public bool nwtmg
		{
			get { return Volatile.Read(ref this.disconnectSent) != 0; }
		}

		/// <summary>
		/// Throws the exception made by <paramref name="wrap"/> when the send side is closed.
		/// </summary>
		public void ngylm(Func<Exception, Exception> wrap)
		{
			Exception reason;
			lock (this.syncRoot)
			{
				if (!this.sendClosed)
					return;
				reason = this.sendCloseReason;
			}
			throw wrap(new InvalidOperationException(SendClosedMessage, reason));
		}

		/// <summary>
		/// Closes the send side; <paramref name="reason"/> tells why, or is null.
		/// </summary>
		public void wishc(Exception reason)
		{
			lock (this.syncRoot)
			{
				if (!this.sendClosed)
				{
					this.sendClosed = true;
					this.sendCloseReason = reason;
				}
			}
		}

		/// <summary>
		/// Closes the send side after a failure.
		/// </summary>
		public void imzew()
		{
			lock (this.syncRoot)
			{
				this.sendClosed = true;
			}
		}

		/// <summary>
		/// Closes the send side for good, once no send is in progress.
		/// </summary>
		public void dfvor()
		{
			bool both;
			lock (this.syncRoot)
			{
				this.sendClosed = true;
				both = this.receiveClosed;
			}
			if (both)
				this.closed.TrySetResult(true);
		}

		/// <summary>
		/// Closes the receive side.
		/// </summary>
		public void wlssa()
		{
			lock (this.syncRoot)
			{
				this.receiveClosed = true;
			}
		}

		/// <summary>
		/// Returns true to the one caller that may send the disconnect message.
		/// </summary>
		public bool yrxzc()
		{
			return Interlocked.Exchange(ref this.disconnectSent, 1) == 0;
		}

		/// <summary>
		/// Returns true to the one caller that may stop the session.
		/// </summary>
		public bool xzolw()
		{
			return Interlocked.Exchange(ref this.stopStarted, 1) == 0;
		}

		/// <summary>
		/// Marks the session as stopped.
		/// </summary>
		public void myaju()
		{
			lock (this.syncRoot)
			{
				this.sendClosed = true;
				this.receiveClosed = true;
			}
			this.closed.TrySetResult(true);
			this.stopped.TrySetResult(true);
		}

		/// <summary>
		/// Returns true to the one caller that may dispose the session.
		/// </summary>
		public bool tqhzd()
		{
			return Interlocked.Exchange(ref this.disposeStarted, 1) == 0;
		}

		/// <summary>
		/// Marks the session as disposed.
		/// </summary>
		public void lqnlb()
		{
			this.disposed.TrySetResult(true);
		}

		/// <summary>
		/// Throws if the session is being disposed.
		/// </summary>
		public void xfvzf<T>()
		{
			if (Volatile.Read(ref this.disposeStarted) != 0)
				throw new ObjectDisposedException(typeof(T).Name);
		}
	}
}
