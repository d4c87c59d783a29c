using System;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Rebex.Net;

namespace pririvia
{
	internal class vcord : gnbbi
	{
		public vcord(ISocketChannel channel, System.Net.EndPoint localEP, System.Net.EndPoint remoteEP, SshParameters parameters) : base(channel, localEP, remoteEP, typeof(vcord), 0, 0, piwub.fejek, parameters)
		{
		}

		internal static async Task wqjxo(ISocketChannel channel, EndPoint localEP, EndPoint remoteEP, string identification, int timeout, SshParameters parameters)
		{
			vcord transport = new vcord(channel, localEP, remoteEP, parameters);
			try
			{
				await TaskExtensions.zptzx(transport.nrtdp(identification, timeout), false);
				await TaskExtensions.ebolp<int>(fleuv.ntsxe(channel, new ArraySegment<byte>(new byte[4096]), 5000), false);
				await TaskExtensions.zptzx(channel.DisposeAsync(), false);
			}
			finally
			{
				await TaskExtensions.zptzx(transport.DisposeAsync(), false);
			}
		}

		internal override bool ligrf
		{
			get
			{
				return false;
			}
		}

		internal override hpphe lshct()
		{
			throw new NotSupportedException();
		}

		internal override dpwzn toyln(string keyExchangeAlgorithm, string hostKeyAlgorithm)
		{
			throw new NotSupportedException();
		}

		internal override qxzhu xonbh(string name, bool enabled)
		{
			throw new NotSupportedException();
		}
	}
}
