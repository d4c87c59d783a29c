using System;
using System.Net;
using System.Net.Sockets;

namespace Rebex.Net
{
	internal static class DnsResolver
	{
		public static IPEndPoint OnBeforeResolve(string host, int port)
		{
			IPAddress address;
			if (IPAddress.TryParse(host, out address))
			{
				return new IPEndPoint(address, port);
			}
			return null;
		}

		public static IPHostEntry GetHostEntry(string host)
		{
			return Dns.GetHostEntry(host);
		}

		public static IAsyncResult BeginGetHostEntry(string host, AsyncCallback callback)
		{
			return Dns.BeginGetHostEntry(host, callback, null);
		}

		public static IPHostEntry EndGetHostEntry(IAsyncResult asyncResult)
		{
			return Dns.EndGetHostEntry(asyncResult);
		}

		public static IPEndPoint OnAfterResolve(IPHostEntry hostEntry, int port)
		{
			IPAddress[] addresses = hostEntry.AddressList;
			if (addresses == null || addresses.Length == 0)
			{
				throw new SocketException((int)SocketError.HostNotFound);
			}
			foreach (IPAddress address in addresses)
			{
				if (address.AddressFamily == AddressFamily.InterNetwork)
				{
					return new IPEndPoint(address, port);
				}
			}
			return new IPEndPoint(addresses[0], port);
		}
	}
}
