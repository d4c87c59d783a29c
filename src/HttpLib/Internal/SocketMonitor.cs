/*
 * Runs a background thread for each connection that polls the session's socket and calls the
 * session's ProcessIncoming when the socket is readable. The worker holds the socket directly but
 * holds the session only through a weak reference, so the thread does not keep the session alive.
 * The thread exits once the session is collected, ProcessIncoming returns false, or Dispose sets
 * the stop flag.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace HttpLib.Internal
{
	internal class SocketMonitor : IDisposable
	{
		public SocketMonitor(SocketSession session, string threadName)
		{
			this.worker = new SocketMonitor.Worker(session, threadName);
			// A thread's id exists before it starts, so it is captured at construction.
			this.threadId = this.worker.Thread.ManagedThreadId;
		}

		public int ThreadId
		{
			get
			{
				return this.threadId;
			}
		}

		public void Start()
		{
			this.worker.Start();
		}

		public void Dispose()
		{
			SocketMonitor.Worker worker = this.worker;
			if (worker == null)
			{
				return;
			}
			// This only requests a stop; the loop notices it after its current poll returns.
			worker.Stopped = true;
		}

		private readonly int threadId;

		private readonly SocketMonitor.Worker worker;

		private class Worker
		{
			public Worker(SocketSession session, string threadName)
			{
				this.Socket = session.Socket;
				this.Owner = new WeakReference(session, false);
				this.Thread = new Thread(new ThreadStart(this.Run));
				this.Thread.Name = threadName;
				this.Thread.IsBackground = true;
			}

			public void Start()
			{
				this.Thread.Start();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private bool Notify()
			{
				SocketSession session = this.Owner.Target as SocketSession;
				return session != null && session.ProcessIncoming();
			}

			private void Run()
			{
				while (!this.Stopped)
				{
					bool flag;
					try
					{
						flag = this.Socket.Poll(5000000, Rebex.Net.SocketSelectMode.SelectRead);
					}
					catch
					{
						// A failing poll is reported once as readable so the session can observe
						// the error, and then the loop ends.
						flag = true;
						this.Stopped = true;
					}
					if (flag)
					{
						if (!this.Notify())
						{
							return;
						}
					}
					else if (!this.Owner.IsAlive)
					{
						break;
					}
				}
			}

			internal readonly Rebex.Net.ISocket Socket;

			internal readonly WeakReference Owner;

			internal readonly Thread Thread;

			internal volatile bool Stopped;
		}
	}
}
