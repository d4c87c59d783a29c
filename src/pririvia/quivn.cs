/*
 * Wraps a socket channel so its cleanup can be switched off. Sends and receives always go straight
 * to the inner channel, while Dispose, DisposeAsync and ShutdownAsync forward only while the
 * shared AtomicFlag is clear. The flag is read on every call, so its holder can set it after
 * wrapping to keep the inner channel open.
 */
using Rebex.Net.Tls13.CryptoServices.KeySchedule;
using System;
using System.Threading.Tasks;
using pririvia;

namespace pririvia
{
	internal class quivn : ISocketChannel, ervld, dttlb, IDisposable, ytzxs, afufr, qnova
	{
		
		
		public quivn(ISocketChannel innerChannel, AtomicFlag suppressCleanupSwitch) : base()
		{
			if (innerChannel == null)
			{
				throw new ArgumentNullException("innerChannel");
			}
			if (suppressCleanupSwitch == null)
			{
				throw new ArgumentNullException("suppressCleanupSwitch");
			}
			this.innerChannel = innerChannel;
			this.suppressCleanupSwitch = suppressCleanupSwitch;
		}
		
		
		public ISocketChannel dlizw
		{
			get
			{
				return this.innerChannel;
			}
		}
		
		
		public void Dispose()
		{
			if (this.suppressCleanupSwitch.IsSet)
			{
				return;
			}
			this.innerChannel.Dispose();
		}
		
		
		public Task DisposeAsync()
		{
			if (!this.suppressCleanupSwitch.IsSet)
			{
				return this.innerChannel.DisposeAsync();
			}
			return TaskHelper.ZeroDelay;
		}
		
		
		public Task<int> ReceiveAsync(ArraySegment<byte> data)
		{
			return this.innerChannel.ReceiveAsync(data);
		}
		
		
		public Task<int> SendAsync(ArraySegment<byte> data)
		{
			return this.innerChannel.SendAsync(data);
		}
		
		
		public Task ShutdownAsync()
		{
			if (!this.suppressCleanupSwitch.IsSet)
			{
				return this.innerChannel.ShutdownAsync();
			}
			return TaskHelper.CompletedTask;
		}
		
		
		/// <summary>
		/// First asks the inner channel, if it is a qnova, to find the interface; otherwise it
		/// falls back to a direct cast, which gives null when neither works.
		/// </summary>
		public TInterface scfau<TInterface>() where TInterface : class
		{
			qnova provider = this.innerChannel as qnova;
			if (provider != null)
			{
				TInterface result = provider.scfau<TInterface>();
				if (result != null)
				{
					return result;
				}
			}
			return this.innerChannel as TInterface;
		}
		
		
		private readonly ISocketChannel innerChannel;
		
		
		private readonly AtomicFlag suppressCleanupSwitch;
	}
}
