/*
 * Exposes a System.Net.Sockets.Socket as a channel with task-based and synchronous receive and
 * send. Receive and send each own one SocketAsyncEventArgs created in the constructor. Each start
 * stores a completion object in UserToken before calling the socket, and OnOperationCompleted
 * chooses how to finish it by the token's type. The public methods use a fresh
 * TaskCompletionSource per call. The npcug methods reuse one nioda<int> per direction. Disposal
 * shuts down the send side, then releases the socket and both args and cancels whatever
 * completions are still referenced.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// Provides a channel implementation over a standard socket.
	/// </summary>
	/// <threadsafety static="true" instance="false"/>
	internal class CommunicationChannel : npcug, dttlb, zvoxc, gjvnh
	{
		// ReSharper disable InconsistentNaming
		private readonly grjwt<CommunicationChannel> guard;
		// ReSharper restore InconsistentNaming

		private bool disposed;

		/// <summary>
		/// Set to null by DisposeSocket; StartOperation treats null as a closed channel and cancels
		/// instead of throwing.
		/// </summary>
		private Socket innerSocket;
		/// <summary>
		/// Reused for every receive, so only one receive may be in flight; a second start while one
		/// is pending makes the socket throw, which StartOperation turns into a faulted task.
		/// </summary>
		private SocketAsyncEventArgs receiveArgs;
		private SocketAsyncEventArgs sendArgs;

		/// <summary>
		/// Kept only so CancelPending can cancel the latest receive on disposal; an already
		/// completed task ignores that cancel.
		/// </summary>
		private TaskCompletionSource<int> pendingReceive;
		private TaskCompletionSource<int> pendingSend;

		/// <summary>
		/// The same instance is returned by every npcug.jmdxm call, so each new pooled receive
		/// reuses the object the previous caller got.
		/// </summary>
		private readonly nioda<int> receiveResult;
		private readonly nioda<int> sendResult;

		/// <summary>
		/// Initializes a new instance of the <see cref="CommunicationChannel"/> class.
		/// </summary>
		/// <param name="socket">The socket.</param>
		/// <exception cref="System.ArgumentNullException">socket</exception>
		public CommunicationChannel(Socket socket)
		{
			if (socket == null)
				throw new ArgumentNullException("socket");

			innerSocket = socket;
			guard = new grjwt<CommunicationChannel>();

			// Attaching OnOperationCompleted here routes every asynchronous completion through the
			// UserToken dispatch.
			receiveArgs = CreateEventArgs();
			sendArgs = CreateEventArgs();

			disposed = false;

			pendingReceive = null;
			pendingSend = null;

			receiveResult = new nioda<int>();
			sendResult = new nioda<int>();
		}

		#region INTERFACE IRoutedChannel

		/// <summary>
		/// Receives the data asynchronously.
		/// </summary>
		/// <param name="data">The array segment to store the data.</param>
		/// <returns>Returns the task with the number of bytes received.</returns>
		public virtual Task<int> ReceiveAsync(ArraySegment<byte> data)
		{
			guard.arcfy();

			var tcs = new TaskCompletionSource<int>();

			// Stored before starting so that a disposal racing with the operation can still cancel
			// it.
			pendingReceive = tcs;
			// If the channel is already disposed, the returned task is cancelled; if the socket
			// finishes synchronously, the task is already complete on return.
			StartOperation(tcs, data, ReceiveOperation, receiveArgs);

			return tcs.Task;
		}

		/// <summary>
		/// Sends the data asynchronously.
		/// </summary>
		/// <param name="data">The array segment with data to be sent.</param>
		/// <returns>Returns the task with the number of bytes sent.</returns>
		public virtual Task<int> SendAsync(ArraySegment<byte> data)
		{
			guard.arcfy();
			guard.rbsdk();

			var tcs = new TaskCompletionSource<int>();

			pendingSend = tcs;
			StartOperation(pendingSend, data, SendOperation, sendArgs);

			return tcs.Task;
		}

		/// <summary>
		/// Shuts down the sending part of this channel to close the connection gently.
		/// </summary>
		/// <returns>Returns a shutdown task.</returns>
		public virtual Task ShutdownAsync()
		{
			guard.arcfy();
			return ShutdownInternal();
		}

		#endregion

		#region INTERFACE IDisposable

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		public void Dispose()
		{
			// Blocks until the asynchronous disposal ends; DisposeInternalAsync swallows its
			// errors, so the wait normally returns without an exception.
			TaskExtensions.AsTask(DisposeAsync()).Wait();
		}

		/// <summary>
		/// Closes this channel and releases all associated resources.
		/// </summary>
		/// <returns>Returns a disposal task.</returns>
		public Task DisposeAsync()
		{
			return DisposeInternalAsync();
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		/// <param name="disposing">Value of <c>true</c> will clear all managed resources.</param>
		protected virtual void Dispose(bool disposing)
		{
			// Releases the socket and both args, then cancels pending completions; DisposeCore
			// calls this with true.
			if (disposing)
			{
				rnjtp.tffhl(DisposeSocket);
				rnjtp.tffhl(DisposeReceiveArgs);
				rnjtp.tffhl(DisposeSendArgs);

				CancelPending();
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Shuts down the sending side of the socket.
		/// </summary>
		/// <returns>Returns a completed task.</returns>
		/// <exception cref="System.ObjectDisposedException">Channel is already closed.</exception>
		protected virtual Task ShutdownSocket()
		{
			try
			{
				innerSocket.Shutdown(SocketShutdown.Send);
			}
			catch (SocketException ex)
			{
				// The three codes below are ignored so that shutting down an already broken or
				// closed connection still completes; any other socket error is rethrown.
				var err = arexg.ioueq(ex);
				if (err != 10053 && err != 10054 && err != 10038)
					throw;
			}

			return TaskHelper.CompletedTask;
		}

		#endregion

		private SocketAsyncEventArgs CreateEventArgs()
		{
			// A null token makes OnOperationCompleted ignore the event; the token is non-null only
			// while an operation is in flight.
			var r = new SocketAsyncEventArgs { UserToken = null };
			r.Completed += OnOperationCompleted;
			return r;
		}

		private void StartOperation(TaskCompletionSource<int> task, ArraySegment<byte> data, Func<Socket, SocketAsyncEventArgs, bool> operation, SocketAsyncEventArgs args)
		{
			var cancelled = false;
			Exception exception = null;

			try
			{
				var socket = this.innerSocket;
				// Disposal nulls these fields, so an operation started afterwards reports
				// cancellation; the return still runs the finally block that cancels the task.
				if (socket == null || args == null)
				{
					cancelled = true;
					return;
				}

				// The caller's array is used in place, not copied, so it must stay untouched until
				// the task completes.
				args.SetBuffer(data.Array, data.Offset, data.Count);
				args.UserToken = task;

				// A false result means the socket finished synchronously and will not raise
				// Completed, so the handler is called directly to complete the task.
				if (!operation(socket, args))
					OnOperationCompleted(args, args);
			}
			catch (ObjectDisposedException)
			{
				// A socket disposed between the null check and the call is reported as
				// cancellation, not as a fault.
				cancelled = true;
			}
			catch (Exception ex)
			{
				exception = ex;
			}
			finally
			{
				try
				{
					// Only failure paths complete the task here; success is always left to
					// OnOperationCompleted.
					if (cancelled)
						task.TrySetCanceled();
					else if (exception != null)
						task.TrySetException(exception);
				}
				catch (Exception ex)
				{
					task.TrySetException(ex);
				}
			}
		}

		/// <summary>
		/// Same flow as StartOperation, but the token is a reused nioda&lt;int&gt;: dncfe marks
		/// cancellation and vxtuy a failure.
		/// </summary>
		private void StartPooledOperation(nioda<int> task, ArraySegment<byte> data, Func<Socket, SocketAsyncEventArgs, bool> operation, SocketAsyncEventArgs args)
		{
			var cancelled = false;
			Exception exception = null;

			try
			{
				var socket = this.innerSocket;
				if (socket == null || args == null)
				{
					cancelled = true;
					return;
				}

				args.SetBuffer(data.Array, data.Offset, data.Count);
				args.UserToken = task;

				if (!operation(socket, args))
					OnOperationCompleted(args, args);
			}
			catch (ObjectDisposedException)
			{
				cancelled = true;
			}
			catch (Exception ex)
			{
				exception = ex;
			}
			finally
			{
				try
				{
					if (cancelled)
						task.dncfe();
					else if (exception != null)
						task.vxtuy(exception);
				}
				catch (Exception ex)
				{
					task.vxtuy(ex);
				}
			}
		}

		private static void OnOperationCompleted(object caller, SocketAsyncEventArgs e)
		{
			var token = e.UserToken;
			if (token == null)
				return;

			// Any token that is not a TaskCompletionSource is cast to nioda<int>.
			var tcs = token as TaskCompletionSource<int>;
			if (tcs != null)
				CompleteTaskSource(tcs, e);
			else
				CompletePooledResult(token as nioda<int>, e);
		}

		private static void CompleteTaskSource(TaskCompletionSource<int> tcs, SocketAsyncEventArgs e)
		{
			Exception exception = null;
			int? transferred = null;

			var cancelled = false;

			try
			{
				switch (e.SocketError)
				{
					case SocketError.Success:
						// On success the byte count is the result; for a receive, zero means the
						// peer closed its side.
						transferred = e.BytesTransferred;
						break;

					default:
						// Any other status faults the task with a SocketException that carries
						// that error code.
						exception = new SocketException((int)e.SocketError);
						break;
				}
			}
			catch (ObjectDisposedException)
			{
				cancelled = true;
			}
			catch (Exception ex)
			{
				exception = ex;
			}
			finally
			{
				try
				{
					// Cleared before completing, because a continuation running inline may start
					// the next operation on the same args and set a new token that a later clear
					// would erase.
					e.UserToken = null;

					if (cancelled)
						tcs.TrySetCanceled();
					else if (exception != null)
						tcs.TrySetException(exception);
					else
						tcs.TrySetResult(transferred.Value);
				}
				catch (ObjectDisposedException ex)
				{
					tcs.TrySetException(ex);
				}
				catch (Exception ex)
				{
					tcs.TrySetException(ex);
				}
			}
		}

		/// <summary>
		/// Mirror of CompleteTaskSource for the pooled result; jkjeo receives the byte count on
		/// success.
		/// </summary>
		private static void CompletePooledResult(nioda<int> tcs, SocketAsyncEventArgs e)
		{
			Exception exception = null;
		 int? transferred = null;

			var cancelled = false;

			try
			{
				switch (e.SocketError)
				{
					case SocketError.Success:
						transferred = e.BytesTransferred;
						break;

					default:
						exception = new SocketException((int)e.SocketError);
						break;
				}
			}
			catch (ObjectDisposedException)
			{
				cancelled = true;
			}
			catch (Exception ex)
			{
				exception = ex;
			}
			finally
			{
				try
				{
					e.UserToken = null;

					if (cancelled)
						tcs.dncfe();
					else if (exception != null)
						tcs.vxtuy(exception);
					else
						tcs.jkjeo(transferred.Value);
				}
				catch (ObjectDisposedException ex)
				{
					tcs.vxtuy(ex);
				}
				catch (Exception ex)
				{
					tcs.vxtuy(ex);
				}
			}
		}

		/// <summary>
		/// The first call releases everything and sets the flag; every later call only cancels
		/// pending completions again.
		/// </summary>
		private void DisposeCore()
		{
			if (disposed)
			{
				CancelPending();
				return;
			}

			Dispose(true);
			disposed = true;
		}

		private Task ShutdownInternal()
		{
			return guard.npmlz(ShutdownSocket);
		}

		private async Task DisposeInternalAsync()
		{
			try
			{
				await TaskExtensions.ConfigureAwait(rnjtp.wqtrg(ShutdownInternal), false);
				await TaskExtensions.ConfigureAwait(rnjtp.wqtrg(ReleaseAsync), false);
			}
			catch (Exception)
			{
				// errors during disposal are ignored
			}
		}

		/// <summary>
		/// Cancels all four completion holders; any that already finished keep their result.
		/// </summary>
		private void CancelPending()
		{
			var receiveTcs = pendingReceive;
			if (receiveTcs != null)
				receiveTcs.TrySetCanceled();

			var sendTcs = pendingSend;
			if (sendTcs != null)
				sendTcs.TrySetCanceled();

			var receiveTcsP = receiveResult;
			if (receiveTcsP != null)
				receiveTcsP.dncfe();

			var sendTcsP = sendResult;
			if (sendTcsP != null)
				sendTcsP.dncfe();
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>A string that represents the current object.</returns>
		public override string ToString()
		{
			guard.arcfy();
			return StringUtil.Format("Channel Info: {0}", guard);
		}

		#region PRIVATE METHODS
		/// <summary>
		/// Cached once so starting an operation does not create a new delegate each time.
		/// </summary>
		private static readonly Func<Socket, SocketAsyncEventArgs, bool> ReceiveOperation = BeginReceive;
		private static readonly Func<Socket, SocketAsyncEventArgs, bool> SendOperation = BeginSend;

		private static bool BeginReceive(Socket p0, SocketAsyncEventArgs p1) { return p0.ReceiveAsync(p1); }
		private static bool BeginSend(Socket p0, SocketAsyncEventArgs p1) { return p0.SendAsync(p1); }
		#endregion

		#region PRIVATE CALLBACK METHODS
		private void DisposeSocket()
		{
			((IDisposable)this.innerSocket).Dispose();
			this.innerSocket = null;
		}

		private void DisposeReceiveArgs()
		{
			this.receiveArgs.Dispose();
			this.receiveArgs = null;
		}

		private void DisposeSendArgs()
		{
			this.sendArgs.Dispose();
			this.sendArgs = null;
		}

		private Task ReleaseAsync()
		{
			return guard.eyinv(Release);
		}

		private Task Release()
		{
			DisposeCore();
			return TaskHelper.CompletedTask;
		}
		#endregion

		/// <summary>
		/// A plain socket channel has no wrapped socket of this kind, so this is always None.
		/// </summary>
		Optional<Rebex.Net.ISocket> zvoxc.qvbad
		{
			get
			{
				return Optional<Rebex.Net.ISocket>.None;
			}
		}

		Optional<System.Net.Sockets.Socket> zvoxc.opbnk
		{
			get
			{
				return innerSocket;
			}
		}

		#region INTERFACE IHttpSettableChannel

		nioda<int> npcug.jmdxm(ArraySegment<byte> data)
		{
			guard.arcfy();

			receiveResult.jluvs();
			StartPooledOperation(receiveResult, data, ReceiveOperation, receiveArgs);

			return receiveResult;
		}

		nioda<int> npcug.jvedg(ArraySegment<byte> data)
		{
			guard.arcfy();

			sendResult.jluvs();
			StartPooledOperation(sendResult, data, SendOperation, sendArgs);

			return sendResult;
		}

		#endregion

		#region INTERFACE IHttpCommunicationSocket

		/// <summary>
		/// The getter reports only the receive timeout; the setter writes one value to both the
		/// receive and send timeouts.
		/// </summary>
		int gjvnh.Timeout
		{ 
		 get
			{
				return this.innerSocket.ReceiveTimeout;
			}
			set
			{
				this.innerSocket.ReceiveTimeout = this.innerSocket.SendTimeout = value;
			}
		}

		bool gjvnh.hzjzc(int p0)
		{
			// With SelectRead, true means data is ready or the connection was closed; p0 is in
			// microseconds.
			return innerSocket.Poll(p0, SelectMode.SelectRead);
		}

		int gjvnh.Receive(byte[] p0, int p1, int p2)
		{
			guard.arcfy();

			try
			{
				return innerSocket.Receive(p0, p1, p2, SocketFlags.None);
			}
			catch (ObjectDisposedException)
			{
				// A disposed socket reads as zero bytes, the same as the peer closing, so callers
				// end their read loops.
				return 0;
			}
			catch (Exception)
			{
				throw;
			}
		}

		int gjvnh.Send(byte[] p0, int p1, int p2)
		{
			guard.arcfy();
			guard.rbsdk();

			try
			{
				// Unlike Receive, send errors, including a disposed socket, propagate to the
				// caller.
				return innerSocket.Send(p0, p1, p2, SocketFlags.None);
			}
			catch (Exception)
			{
				throw;
			}
		}

		void gjvnh.Close()
		{
			// Closing runs the full disposal, including the send-side shutdown.
			Dispose();
		}

		#endregion
	}
}
