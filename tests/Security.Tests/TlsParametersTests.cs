using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using HttpLib.Internal;
using Rebex.Net;
using Xunit;

namespace Security.Tests
{
	public class TlsParametersTests
	{
		private sealed class EchoSession : SocketSession
		{
			private readonly ISocket socket;

			public readonly ManualResetEventSlim Closed = new ManualResetEventSlim();

			public EchoSession(ISocket socket)
			{
				this.socket = socket;
			}

			public override ISocket Socket
			{
				get { return this.socket; }
			}

			public override bool ProcessIncoming()
			{
				byte[] buffer = new byte[64];
				int count = this.socket.Receive(buffer, 0, buffer.Length, SocketFlags.None);
				if (count == 0)
				{
					this.Closed.Set();
					return false;
				}
				this.socket.Send(buffer, 0, count, SocketFlags.None);
				return true;
			}
		}

		[Fact]
		public void SocketMonitorEchoesThroughSocketAdapterAndStopsAtEndOfStream()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			try
			{
				var adapter = new SocketAdapter();
				adapter.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
				using (Socket peer = listener.AcceptSocket())
				{
					peer.ReceiveTimeout = 5000;
					var session = new EchoSession(adapter);
					var monitor = new SocketMonitor(session, "monitor");
					monitor.Start();

					peer.Send(new byte[] { 1, 2, 3 });
					byte[] echoed = new byte[3];
					int read = 0;
					while (read < echoed.Length)
					{
						read += peer.Receive(echoed, read, echoed.Length - read, SocketFlags.None);
					}
					Assert.Equal(new byte[] { 1, 2, 3 }, echoed);

					peer.Shutdown(SocketShutdown.Send);
					Assert.True(session.Closed.Wait(5000));
					monitor.Dispose();
				}
				adapter.Close();
			}
			finally
			{
				listener.Stop();
			}
		}
	}
}
