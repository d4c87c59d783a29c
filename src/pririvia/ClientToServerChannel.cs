using System;
using System.Threading;
using System.Threading.Tasks;

namespace pririvia
{
	// Client to Server duplex channel as chain over IChannel channel
	internal class ClientToServerChannel : ISocketChannel, ervld, gjvnh, qnova // A channel derived from external IChannel
	{
		// Initialize ClientToServerChannel instance
		public ClientToServerChannel(ISocketChannel innerChannel)
		{
			if (innerChannel == null)
			{
				throw new ArgumentNullException("innerChannel");
			}
			simpleSocket = innerChannel as gjvnh; // Take read/write stream channel interface...
			if (simpleSocket == null)
			{
				throw new ArgumentException("Argument 'innerChannel' should implement ISimpleSocket interface.", "innerChannel");
			}
			channel = innerChannel;
			disposeTask = shutdownTask = null;
			syncLock = new CleanupHelper();
		}

		#region Base implementation...

		// Release all memory bound to this channal
		// P.S. In such way the instance of channel become uselles: anyway, Channel!
		public void Dispose()
		{
			if (disposeTask == null)
			{
				global::pririvia.TaskSource<VoidResult> p = null;
				try
				{
					using (syncLock.EnterSurroundedByCleanupAsync().WaitForResult())
					{
						if (disposeTask == null)
						{
							p = new global::pririvia.TaskSource<VoidResult>();
							disposeTask = p.Task;
							if (shutdownTask == null)
							{
								shutdownTask = disposeTask;
							}
						}
					}
				}
				catch (vxuej) { } // Silently suppress cancellation exceptions...
				catch (ObjectDisposedException) { } // Silently suppress self channel object disposed exceptions...
				try
				{
					if (p != null)
					{
						channel.Dispose();
						CleanupHelper lockObject = syncLock;
						if (lockObject != null && (lockObject = System.Threading.Interlocked.CompareExchange(ref syncLock, null, lockObject)) != null) lockObject.Dispose();
					}
					else
					{
						TaskExtensions.WaitAndUnwrap(disposeTask);
					}
				}
				finally
				{
					if (p != null) p.imgfp(VoidResult.tayck);
				}
			}
		}

		// Execute Channel::ReceiveAsync for ClientToServerChannel type
		public Task<int> ReceiveAsync(ArraySegment<byte> data)
		{
			return (channel.ReceiveAsync(data));
		}
	
		// Execute Channel::SendAsync operation for ClientToServerChannel type
		public Task<int> SendAsync(ArraySegment<byte> data)
		{
			return (channel.SendAsync(data));
		}

		// Shutdown a channel...
		// P.S. In such way the instance of channel become useless: anyway, Shutdown - off!
		public async Task ShutdownAsync()
		{
			if (shutdownTask == null)
			{
				try
				{
					using (await syncLock.EnterSurroundedByCleanupAsync().ConfigureAwait(false))
					{
						if (shutdownTask == null)
						{
							shutdownTask = channel.ShutdownAsync();
						}
					}
				}
				catch (vxuej) { } // Silently suppress cancellation exceptions...
				catch (ObjectDisposedException) { } // Silently suppress this channel object disposed exception...
			}
			await shutdownTask.ConfigureAwait(false);
		}

		// Dispose a channel...
		// P.S. In such way the instance of channel become useless!
		public async Task DisposeAsync()
		{
			if (disposeTask == null)
			{
				try
				{
					using (await syncLock.EnterSurroundedByCleanupAsync().ConfigureAwait(false))
					{
						if (disposeTask == null)
						{
							disposeTask = channel.DisposeAsync().AsTask();
							shutdownTask = disposeTask;
						}
					}
				}
				catch (vxuej) { } // Silently suppress cancellation exceptions...
				catch (ObjectDisposedException) { } // Silently suppress this channel object disposed exception...
			}
			await disposeTask.ConfigureAwait(false);
			CleanupHelper p = syncLock;
			if (p != null)
			{
				if ((p = System.Threading.Interlocked.CompareExchange(ref syncLock, null, p)) != null) p.Dispose(); // When equivalance the object must to dispose...
			}
		}

		#endregion Base implementation...

		#region Other...

		// Get underlying service interface on lower level of pipelining rendering Chain of responsibility pattern
		public TInterface scfau<TInterface>()
			where TInterface : class
		{
			qnova p = channel as qnova; // Underlying channel suports service interface, then:
			if ((object)p != null)
			{
				// Implements THE SAPI (Service Application Programming Interface) pattern:
				TInterface r = p.scfau<TInterface>(); // Gets specific realization that supports T interface...
				if ((object)r != null) return (r); // Returns pipelined interface instead of yourself...
			}
			{
				// Here and now we are a target of SAPI (Service Application Programming Interface) pattern (Chain-of-Responcibility):
				TInterface r = this as TInterface;
				if ((object)r == null) r = channel as TInterface;
				return (r);
			}
		}

		#endregion

		#region gjvnh...

		// Send/Receive timeout in milliseconds...
		public int Timeout
		{
			get
			{
				return simpleSocket.Timeout;
			}
			set
			{
				simpleSocket.Timeout = value;
			}
		}

		// Is data available with specified timeout?
		public bool hzjzc(int microSeconds)
		{
			return simpleSocket.hzjzc(microSeconds);
		}

		// Receive data from socket...
		public int Receive(byte[] buffer, int offset, int count)
		{
			return simpleSocket.Receive(buffer, offset, count);
		}

		// Send data over socket...
		public int Send(byte[] buffer, int offset, int count)
		{
			return simpleSocket.Send(buffer, offset, count);
		}

		// Close - see Dispose defined above!!!
		public void Close()
		{
			Dispose();
		}
		#endregion

		#region Reference to lower level objects...

		private readonly ISocketChannel channel;
		// Reference to inner channel...

		// The inner channel: the network connection this chain runs on
		public ISocketChannel NetworkConnection
		{
			get
			{
				return channel;
			}
		}

		#endregion

		#region Internal state...

		// Lock object for synchronization...
		private CleanupHelper syncLock;

		// Flags are dispose/shutdown pending...
		private Task disposeTask; // Dispose pending flag

		// Shutdown pending task...
		private Task shutdownTask; // Shutdown pending flag

		#endregion Internal state...

		#region Some internal fields...

		// Provides send/receive timeout on closing...
		private readonly gjvnh simpleSocket;

		#endregion
	}
}
