using System.Net.Sockets;
using Rebex.Net;

namespace pririvia
{
	/// <summary>
	/// The .NET socket under an ISocket, when there is one.
	/// </summary>
	internal sealed class ztmnx
	{
		private ztmnx(Optional<Socket> socket)
		{
			this.srovw = socket;
		}

		public Optional<Socket> srovw { get; private set; }

		public static ztmnx uwscv(ISocket socket)
		{
			Socket native = null;
			var provider = socket as INetSocketProvider;
			if (provider != null)
			{
				native = provider.GetNetSocket();
			}
			else
			{
				var channel = socket as zvoxc;
				if (channel != null)
				{
					native = channel.opbnk.oqxwy(null);
				}
			}
			return new ztmnx(native == null ? Optional<Socket>.None : native);
		}
	}
}
