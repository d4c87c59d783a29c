using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Co.Rebex.Net;
using pririvia;
using Rebex.Net;
using Rebex.Net.Protocols.Ssh;
using Xunit;

namespace Security.Tests
{
	public class SshClientTests
	{
		// The far end of an SSH channel: answers each piece of data in upper case.
		private sealed class UpperCaseChannel : IOutgoingChannel
		{
			public SshTunnelConnection Tunnel;
			public readonly TaskCompletionSource<bool> EndOfFile = new TaskCompletionSource<bool>(), Closed = new TaskCompletionSource<bool>();

			public int Id => 7;

			public Task<int> SendAsync(tzply<byte> data, CancellationToken cancellationToken)
			{
				byte[] answer = mehoe<byte>.zjdur.ammrv(data.Count);
				Encoding.ASCII.GetBytes(Encoding.ASCII.GetString(data.Array, data.Offset, data.Count).ToUpperInvariant(), 0, data.Count, answer, 0);
				Tunnel.ProcessAsync(new tzply<byte>(answer, 0, data.Count));
				return Task.FromResult(data.Count);
			}

			public Task AdjustWindowAsync() => Task.CompletedTask;

			public Task SendEndOfFileAsync()
			{
				EndOfFile.TrySetResult(true);
				return Task.CompletedTask;
			}

			public Task CloseAsync(Exception error)
			{
				Closed.TrySetResult(true);
				return Task.CompletedTask;
			}
		}

		private static async Task<(TcpClient, SshTunnelConnection, UpperCaseChannel)> StartTunnelAsync()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			TcpClient client = new TcpClient();
			await client.ConnectAsync(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
			Socket accepted = await listener.AcceptSocketAsync();
			listener.Stop();
			UpperCaseChannel channel = new UpperCaseChannel();
			SshTunnelConnection tunnel = new SshTunnelConnection("direct-tcpip", new CommunicationChannel(accepted), accepted.RemoteEndPoint, 1, typeof(SshClientTests), null);
			channel.Tunnel = tunnel;
			await tunnel.InitializeAsync(channel, "1");
			await tunnel.StartAsync();
			return (client, tunnel, channel);
		}

		[Fact]
		public async Task TunnelPipesSocketToChannelAndBackUntilTheSocketCloses()
		{
			(TcpClient client, SshTunnelConnection tunnel, UpperCaseChannel channel) = await StartTunnelAsync();
			using (client)
			{
				NetworkStream stream = client.GetStream();
				await stream.WriteAsync(Encoding.ASCII.GetBytes("hello"));
				byte[] answer = new byte[5];
				await stream.ReadExactlyAsync(answer);
				Assert.Equal("HELLO", Encoding.ASCII.GetString(answer));

				// The client's end of file reaches the channel and closes the tunnel.
				client.Client.Shutdown(SocketShutdown.Send);
				await tunnel.TunnelStopped.WaitAsync(TimeSpan.FromSeconds(10));
				Assert.True(channel.EndOfFile.Task.IsCompleted && channel.Closed.Task.IsCompleted);
				Assert.Equal(0, await stream.ReadAsync(new byte[1]));
			}
		}

		[Fact]
		public async Task ChannelEndOfFileClosesTheSocket()
		{
			(TcpClient client, SshTunnelConnection tunnel, UpperCaseChannel channel) = await StartTunnelAsync();
			using (client)
			{
				await tunnel.ReceiveChannelEndOfFileAsync();
				Assert.Equal(0, await client.GetStream().ReadAsync(new byte[1]).AsTask().WaitAsync(TimeSpan.FromSeconds(10)));
				await tunnel.TunnelStopped.WaitAsync(TimeSpan.FromSeconds(10));
				Assert.True(channel.Closed.Task.IsCompleted);
			}
		}

		private sealed class Connection : SshBase
		{
			public Connection() : base(null, new volla(typeof(Connection))) { }

			public Task CloseAsync() => ShutdownAsync();
		}

		private sealed class CountingChannel : Channel
		{
			public int Shutdowns, Disposals;

			public CountingChannel(int number) : base(number) { }

			public override Task ShutdownAsync() { Shutdowns++; return Task.CompletedTask; }

			public override Task DisposeAsync() { Disposals++; return Task.CompletedTask; }
		}

		[Fact]
		public async Task ConnectionKeepsChannelsUntilTheyAreRemoved()
		{
			Connection connection = new Connection();
			Assert.Empty(connection.GetChannels());
			CountingChannel first = new CountingChannel(connection.GetUnusedChannelNumber());
			CountingChannel second = new CountingChannel(connection.GetUnusedChannelNumber());
			Assert.NotEqual(first.Number, second.Number);
			connection.RegisterChannel(first.Number, first);
			connection.RegisterChannel(second.Number, second);
			Assert.Equal(2, connection.GetChannels().Length);

			// A removed channel is shut down and released; removing it again is an error.
			Assert.True(await connection.UnregisterChannelAsync(first.Number));
			Assert.Equal((1, 1), (first.Shutdowns, first.Disposals));
			Action removeAgain = () => connection.UnregisterChannelAsync(first.Number);
			SshException error = Assert.Throws<SshException>(removeAgain);
			Assert.True(error.nstkt);

			// Closing the connection shuts down and releases the channels left.
			await connection.CloseAsync();
			Assert.Equal((1, 1), (second.Shutdowns, second.Disposals));
		}
	}
}
