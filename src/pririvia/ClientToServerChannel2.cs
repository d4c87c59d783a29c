using System;
using System.Threading.Tasks;

namespace pririvia
{
	// Client to server duplex channel as chain over a lazily created inner channel
	internal class ClientToServerChannel2 : ISocketChannel, ervld, qnova
	{
		// Initialize ClientToServerChannel2 instance...
		public ClientToServerChannel2(Func<ISocketChannel> createChannelFunc) : this(createChannelFunc, lkuyl.bqvqp)
		{
		}

		// Initialize ClientToServerChannel2 instance...
		public ClientToServerChannel2(Func<ISocketChannel> createChannelFunc, lkuyl options)
		{
			if (createChannelFunc == null)
			{
				throw new ArgumentNullException("createChannelFunc");
			}
			lazyChannel = new System.Lazy<ISocketChannel>(createChannelFunc);
			this.options = options;
		}

		// Is an underlying channel created?
		public bool IsChannelCreated
		{
			get
			{
				return (lazyChannel.IsValueCreated);
			}
		}
	
		// Release all memory bound to this channal
		// P.S. In such way the instance of channel become uselles: anyway, Channel!
		public void Dispose()
		{
			if (!lazyChannel.IsValueCreated && !IsAutoCreate()) return; // Underlying channel is not created nor auto create specified
			lazyChannel.Value.Dispose();
		}
	
		// Dispose a channel...
		// P.S. In such way the instance of channel become useless!
		public Task DisposeAsync()
		{
			if (!lazyChannel.IsValueCreated && !IsAutoCreate()) return (TaskHelper.ZeroDelay);
			return (lazyChannel.Value.DisposeAsync());
		}

		// Execute Channel::ReceiveAsync<byte> operation for ISimpleChannel type
		public Task<int> ReceiveAsync(ArraySegment<byte> data)
		{
			return (lazyChannel.Value.ReceiveAsync(data));
		}
	
		// Execute Channel::SendAsync<byte> operation for ISimpleChannel type
		public Task<int> SendAsync(ArraySegment<byte> data)
		{
			return (lazyChannel.Value.SendAsync(data));
		}

		// Shutdown a channel...
		// P.S. In such way the instance of channel become useless: anyway, Shutdown - off!
		public Task ShutdownAsync()
		{
			if (!lazyChannel.IsValueCreated) return (TaskHelper.CompletedTask);
			return (lazyChannel.Value.ShutdownAsync());
		}

		// Force the communication channel initialization...
		public void EnsureChannel()
		{
			bool p = lazyChannel.Value != null; // To force channel instance to be created for each call of this method!
		}

		// Create an underlying communication channel instance...
		public ISocketChannel Channel
		{
			get
			{
				return (lazyChannel.Value);
			}
		}

		// Does current options specify auto-create instance of inner channel?
		private bool IsAutoCreate()
		{
			return ((options & lkuyl.kbxjw) != 0);
		}

		// Get underlying service interface on lower level of pipelining rendering Chain of responsibility pattern
		public TInterface scfau<TInterface>()
			where TInterface : class
		{
			qnova p = Channel as qnova; // Underlying channel suports service interface, then:
			if ((object)p != null)
			{
				// Implements THE SAPI (Service Application Programming Interface) pattern:
				TInterface r = p.scfau<TInterface>(); // Gets specific realization that supports T interface...
				if ((object)r != null) return (r); // Returns pipelined interface instead of yourself...
			}
			return (Channel as TInterface);
		}

		// Lazy inner channel...
		private readonly System.Lazy<ISocketChannel> lazyChannel;

		// Channel options...
		private readonly lkuyl options;
	}
}
