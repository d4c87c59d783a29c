using System;
using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// The state of a TLS dataflow channel: open or failed, shut down, close_notify received, disposed.
	/// </summary>
	internal class vcvlg
	{
		private readonly AtomicFlag shutdownStarted = new AtomicFlag();

		private readonly AtomicFlag closed = new AtomicFlag();

		private readonly AtomicFlag receiveClosed = new AtomicFlag();

		private readonly AtomicFlag invalidated = new AtomicFlag();

		private readonly AtomicFlag disposed = new AtomicFlag();

		public vcvlg()
		{
			this.inche = new AtomicFlag();
			this.inche.TrySet();
			this.mzitt = new TaskSource<int>();
		}

		/// <summary>
		/// Set while the channel may still send close_notify.
		/// </summary>
		public AtomicFlag inche { get; private set; }

		/// <summary>
		/// The completion of the close_notify this end sends.
		/// </summary>
		public TaskSource<int> mzitt { get; private set; }

		/// <summary>
		/// Completes when the channel has shut down.
		/// </summary>
		public Task hosob
		{
			get { return this.mzitt.Task; }
		}

		/// <summary>
		/// The error that failed the channel.
		/// </summary>
		public Optional<Exception> ynirg { get; set; }

		/// <summary>
		/// Whether data have gone through the channel.
		/// </summary>
		public bool iwkyq { get; set; }

		/// <summary>
		/// Whether the channel is open: not failed.
		/// </summary>
		public bool qkbue
		{
			get { return !this.invalidated.IsSet; }
		}

		/// <summary>
		/// Whether the receiving side is closed (close_notify or the end of the stream received).
		/// </summary>
		public bool vavxr
		{
			get { return this.receiveClosed.IsSet; }
		}

		/// <summary>
		/// Starts shutting down; true only for the first call.
		/// </summary>
		public bool xzolw()
		{
			return this.shutdownStarted.TrySet();
		}

		/// <summary>
		/// Ends shutting down: no more sending.
		/// </summary>
		public void myaju()
		{
			this.shutdownStarted.TrySet();
			this.closed.TrySet();
			this.mzitt.TrySetResult(-1);
		}

		/// <summary>
		/// Marks the channel as failed.
		/// </summary>
		public void imzew()
		{
			this.invalidated.TrySet();
		}

		/// <summary>
		/// Closes the receiving side, with the error that closed it, if any.
		/// </summary>
		public void wishc(Exception error)
		{
			if (error != null)
			{
				this.ynirg = error;
			}
			this.receiveClosed.TrySet();
		}

		/// <summary>
		/// Notes the peer's close_notify.
		/// </summary>
		public void wlssa()
		{
			this.receiveClosed.TrySet();
		}

		/// <summary>
		/// Throws unless data may be sent.
		/// </summary>
		public void ngylm(Func<Exception, Exception> wrap)
		{
			if (this.ynirg.HasValue && this.invalidated.IsSet)
			{
				throw wrap(this.ynirg.GetValue());
			}
			if (this.closed.IsSet)
			{
				throw wrap(new InvalidOperationException("The TLS channel has been closed."));
			}
		}

		/// <summary>
		/// Throws unless data may be received.
		/// </summary>
		public void vzpwq(Func<Exception, Exception> wrap)
		{
			if (this.ynirg.HasValue && this.invalidated.IsSet)
			{
				throw wrap(this.ynirg.GetValue());
			}
		}

		/// <summary>
		/// Throws when the channel was disposed.
		/// </summary>
		public void vjobd<T>(string message)
		{
			if (this.disposed.IsSet)
			{
				throw new ObjectDisposedException(typeof(T).Name, message);
			}
		}

		/// <summary>
		/// Marks the channel as disposed.
		/// </summary>
		public void dtkok()
		{
			this.disposed.TrySet();
		}
	}
}
