using System;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// Provides a channel implementation over a secured tunnel socket.
	/// </summary>
	/// <threadsafety static="true" instance="false"/>
	internal sealed class SslTunnelChannel : dttlb, zvoxc, gjvnh, Rebex.Net.ISocketContainer
	{
		// ReSharper disable InconsistentNaming
		private const int InterruptedError = 10004;
		private const int OperationAbortedError = 995;
		private const int WouldBlockError = 10035;
		// ReSharper restore InconsistentNaming

		// ReSharper disable InconsistentNaming
		private readonly grjwt<SslTunnelChannel> guard;
		// ReSharper restore InconsistentNaming

		private Rebex.Net.ISocket innerSocket;

		/// <summary>
		/// Initializes a new instance of the <see cref="SslTunnelChannel"/> class.
		/// </summary>
		/// <param name="socket">The secured socket.</param>
		/// <exception cref="System.ArgumentNullException">socket</exception>
		public SslTunnelChannel(Rebex.Net.ISocket socket)
		{
			if (socket == null)
				throw new ArgumentNullException("socket");

			this.innerSocket = socket;
			this.innerSocket.Timeout = -1;
			guard = new grjwt<SslTunnelChannel>();
		}

		/// <summary>
		/// Returns the secured socket when it is a <typeparamref name="T"/>.
		/// </summary>
		T Rebex.Net.ISocketContainer.GetSocket<T>()
		{
			return innerSocket as T;
		}

		#region INTERFACE IDisposable

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		public void Dispose()
		{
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

		#endregion

		#region INTERFACE IRoutedChannel

		/// <summary>
		/// Receives the data asynchronously.
		/// </summary>
		/// <param name="data">The array segment to store the data.</param>
		/// <returns>Returns the task with the number of bytes received.</returns>
		public Task<int> ReceiveAsync(ArraySegment<byte> data)
		{
			guard.arcfy();
			guard.wkmhz();

			return TaskHelper.StartNewFunc<int>(() =>
			{
				try
				{
					return innerSocket.Receive(data.Array, data.Offset, data.Count, SocketFlags.None);
				}
				catch (SocketException ex)
				{
					var error = arexg.ioueq(ex);
					if (error == InterruptedError || error == OperationAbortedError || error == WouldBlockError)
						return 0;

					throw;
				}
				catch (ObjectDisposedException)
				{
					return 0;
				}
				finally
				{
					guard.etkdr();
				}
			});
		}

		/// <summary>
		/// Sends the data asynchronously.
		/// </summary>
		/// <param name="data">The array segment with data to be sent.</param>
		/// <returns>Returns the task with the number of bytes sent.</returns>
		public Task<int> SendAsync(ArraySegment<byte> data)
		{
			guard.arcfy();
			guard.rbsdk();
			guard.quqru();

			return TaskHelper.StartNewFunc<int>(() =>
			{
				try
				{
					return innerSocket.Send(data.Array, data.Offset, data.Count, SocketFlags.None);
				}
				finally
				{
					guard.hqhlv();
				}
			});
		}

		/// <summary>
		/// Shuts down the sending part of this channel to close the connection gently.
		/// </summary>
		/// <returns>Returns a shutdown task.</returns>
		public Task ShutdownAsync()
		{
			guard.arcfy();
			return ShutdownInternal();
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

		#endregion

		#region Private methods

		private async Task DisposeInternalAsync()
		{
			try
			{
				try
				{
					await TaskExtensions.ConfigureAwait(ShutdownInternal(), false);
				}
				catch (Exception)
				{
					// shutdown errors do not prevent releasing the socket
				}
				await TaskExtensions.ConfigureAwait(guard.eyinv(ReleaseSocket), false);
			}
			catch (Exception)
			{
				// errors during disposal are ignored
			}
		}

		private Task ShutdownInternal()
		{
			return guard.npmlz(ShutdownSocket);
		}

		private Task ReleaseSocket()
		{
			var socket = System.Threading.Interlocked.Exchange(ref innerSocket, null);
			if (socket == null)
				return TaskHelper.CompletedTask;

			var disposable = socket as IDisposable;
			if (disposable != null)
				disposable.Dispose();
			else
				socket.Close();

			return TaskHelper.CompletedTask;
		}

		/// <summary>
		/// Shuts down the sending side of the socket.
		/// </summary>
		/// <returns>Returns a completed task.</returns>
		private Task ShutdownSocket()
		{
			innerSocket.Shutdown(SocketShutdown.Send);
			return TaskHelper.CompletedTask;
		}

		#endregion

		public Optional<Rebex.Net.ISocket> qvbad
		{
			get
			{
				return SafeAccessorFactory.fjyaq<Rebex.Net.ISocket>(innerSocket);
			}
		}

		public Optional<System.Net.Sockets.Socket> opbnk
		{
			get
			{
				return Optional<System.Net.Sockets.Socket>.None;
			}
		}

		#region INTERFACE IHttpCommunicationSocket

		int gjvnh.Timeout
		{
			get
			{
				return innerSocket.Timeout;
			}
			set
			{
				innerSocket.Timeout = value;
			}
		}

		bool gjvnh.hzjzc(int p0)
		{
			return innerSocket.Poll(p0, Rebex.Net.SocketSelectMode.SelectRead);
		}

		int gjvnh.Receive(byte[] p0, int p1, int p2)
		{
			guard.arcfy();
			guard.wkmhz();

			try
			{
				return innerSocket.Receive(p0, p1, p2, SocketFlags.None);
			}
			catch (SocketException ex)
			{
				var err = arexg.ioueq(ex);
				switch (err)
				{
					case SslTunnelChannel.InterruptedError:
					case SslTunnelChannel.OperationAbortedError:
					case SslTunnelChannel.WouldBlockError:
						return 0;

					default:
						throw;
				}
			}
			catch (ObjectDisposedException)
			{
				return 0;
			}
			finally
			{
				guard.etkdr();
			}
		}

		int gjvnh.Send(byte[] p0, int p1, int p2)
		{
			guard.arcfy();
			guard.rbsdk();
			guard.quqru();

			try
			{
				return innerSocket.Send(p0, p1, p2, SocketFlags.None);
			}
			finally
			{
				guard.hqhlv();
			}
		}

		void gjvnh.Close()
		{
			Dispose();
		}

		#endregion
	}
}
