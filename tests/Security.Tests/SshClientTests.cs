using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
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
	public class SshClientTests : IClassFixture<SshClientTests.HostKeys>
	{
		// sshd's host keys, made once for the class by ssh-keygen.
		public sealed class HostKeys : IDisposable
		{
			public readonly string Directory = Path.Combine(Path.GetTempPath(), "sshd-" + Guid.NewGuid().ToString("N"));

			public HostKeys()
			{
				System.IO.Directory.CreateDirectory(Directory);
				foreach (string type in new[] { "ed25519", "ecdsa", "rsa" })
				{
					Run("ssh-keygen", "-q", "-t", type, "-N", "", "-f", Path.Combine(Directory, type));
				}
			}

			public string Fingerprint(string type) => Run("ssh-keygen", "-l", "-E", "sha256", "-f", Path.Combine(Directory, type)).Split(' ')[1];

			public void Dispose() => System.IO.Directory.Delete(Directory, true);
		}

		private readonly HostKeys keys;

		public SshClientTests(HostKeys keys)
		{
			this.keys = keys;
		}

		private static string Run(string file, params string[] args)
		{
			ProcessStartInfo info = new ProcessStartInfo(file) { RedirectStandardOutput = true };
			foreach (string arg in args)
			{
				info.ArgumentList.Add(arg);
			}
			using (Process process = Process.Start(info))
			{
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				Assert.Equal(0, process.ExitCode);
				return output;
			}
		}

		// Starts "sshd -D -e" on a free loopback port with a config of its own and the given
		// extra config lines; returns once sshd listens.
		private Process StartSshd(out int port, params string[] options)
		{
			System.IO.Directory.CreateDirectory("/run/sshd");
			string config = Path.Combine(keys.Directory, Guid.NewGuid().ToString("N") + ".conf");
			File.WriteAllLines(config, new[] { "HostKey " + Path.Combine(keys.Directory, "ed25519"), "HostKey " + Path.Combine(keys.Directory, "ecdsa"), "HostKey " + Path.Combine(keys.Directory, "rsa"), "PidFile none", "UsePAM no", "ListenAddress 127.0.0.1" }.Concat(options));
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			ProcessStartInfo info = new ProcessStartInfo("/usr/sbin/sshd") { ArgumentList = { "-D", "-e", "-f", config, "-p", port.ToString() }, RedirectStandardError = true };
			Process sshd = Process.Start(info);
			string line;
			while ((line = sshd.StandardError.ReadLine()) != null && !line.StartsWith("Server listening"))
			{
			}
			Assert.NotNull(line);
			sshd.StandardError.BaseStream.CopyToAsync(Stream.Null);
			return sshd;
		}

		[Theory]
		[InlineData("curve25519-sha256", "ssh-ed25519", "chacha20-poly1305@openssh.com", "hmac-sha2-256")]
		[InlineData("curve25519-sha256@libssh.org", "rsa-sha2-256", "aes256-gcm@openssh.com", "hmac-sha2-256")]
		[InlineData("ecdh-sha2-nistp256", "ecdsa-sha2-nistp256", "aes128-gcm@openssh.com", "hmac-sha2-256")]
		[InlineData("ecdh-sha2-nistp384", "rsa-sha2-512", "aes256-ctr", "hmac-sha2-256-etm@openssh.com")]
		[InlineData("ecdh-sha2-nistp521", "ssh-ed25519", "aes192-ctr", "hmac-sha2-512-etm@openssh.com")]
		[InlineData("diffie-hellman-group-exchange-sha256", "ecdsa-sha2-nistp256", "aes128-ctr", "hmac-sha2-256")]
		[InlineData("diffie-hellman-group16-sha512", "ssh-ed25519", "aes128-ctr", "hmac-sha2-512")]
		[InlineData("diffie-hellman-group18-sha512", "ssh-ed25519", "aes256-ctr", "hmac-sha2-256")]
		[InlineData("diffie-hellman-group14-sha256", "rsa-sha2-512", "aes128-ctr", "hmac-sha2-256")]
		public void SessionNegotiatesKeysWithSshd(string kex, string hostKey, string cipher, string mac)
		{
			Process sshd = StartSshd(out int port, "KexAlgorithms " + kex, "HostKeyAlgorithms " + hostKey, "Ciphers " + cipher, "MACs " + mac);
			try
			{
				using (SshSession session = new SshSession())
				{
					session.Connect("127.0.0.1", port);
					Assert.Contains(kex + " (", session.Cipher.ToString());
					Assert.Contains("host key: " + hostKey, session.Cipher.ToString());
					Assert.Contains("client-to-server: " + cipher + "/" + (cipher.EndsWith("-ctr") ? mac : "(implicit)") + ", ", session.Cipher.ToString());
					Assert.EndsWith(", strict key exchange", session.Cipher.ToString());
					string type = hostKey.StartsWith("rsa") ? "rsa" : hostKey.StartsWith("ecdsa") ? "ecdsa" : "ed25519";
					Assert.Equal(keys.Fingerprint(type), session.ServerKey.Fingerprint.ToString());

					// The server reads and answers packets under the new keys.
					session.wfzbj(new coctw("ssh-userauth"), false);
					byte[] accept = session.xgztk(epwuc.wragq);
					new ngbth(accept, 0, accept.Length, Encoding.UTF8);
				}
			}
			finally
			{
				sshd.Kill();
				sshd.WaitForExit();
			}
		}

		[Fact]
		public void ServerInfoListsWhatSshdAllows()
		{
			Process sshd = StartSshd(out int port, "KexAlgorithms curve25519-sha256,diffie-hellman-group14-sha256", "HostKeyAlgorithms ssh-ed25519,rsa-sha2-512", "Ciphers aes256-ctr,aes128-gcm@openssh.com", "MACs hmac-sha2-512,hmac-sha1", "Compression no");
			try
			{
				using (SshSession session = new SshSession())
				{
					session.Connect("127.0.0.1", port);
					SshServerInfo info = session.ServerInfo;
					Assert.Equal(new[] { "curve25519-sha256", "diffie-hellman-group14-sha256" }, info.KeyExchangeAlgorithms.Where(name => !name.StartsWith("kex-strict-")));
					Assert.Equal(new[] { "rsa-sha2-512", "ssh-ed25519" }, info.ServerHostKeyAlgorithms.OrderBy(name => name));
					Assert.Equal(new[] { "aes256-ctr", "aes128-gcm@openssh.com" }, info.EncryptionAlgorithmsServerToClient);
					Assert.Equal(new[] { "hmac-sha2-512", "hmac-sha1" }, info.MacAlgorithmsClientToServer);
					Assert.Equal(new[] { "none" }, info.CompressionAlgorithmsClientToServer);
				}
			}
			finally
			{
				sshd.Kill();
				sshd.WaitForExit();
			}
		}

		[Fact]
		public void ServerWithNoCommonKeyExchangeIsRefused()
		{
			Process sshd = StartSshd(out int port, "KexAlgorithms sntrup761x25519-sha512@openssh.com");
			try
			{
				using (SshSession session = new SshSession())
				{
					SshException error = Assert.Throws<SshException>(() => session.Connect("127.0.0.1", port));
					Assert.Contains("none of the key exchange", error.Message);
				}
			}
			finally
			{
				sshd.Kill();
				sshd.WaitForExit();
			}
		}

		[Fact]
		public async Task PortThatSpeaksNoSshIsRefused()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Task serve = Task.Run(async () =>
			{
				using (Socket client = await listener.AcceptSocketAsync())
				{
					client.Send(Encoding.ASCII.GetBytes("HTTP/1.1 400 Bad Request\r\nConnection: close\r\n\r\n"));
					client.Shutdown(SocketShutdown.Send);
				}
			});
			using (SshSession session = new SshSession())
			{
				Assert.Throws<SshException>(() => session.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port));
				Assert.False(session.IsConnected);
			}
			await serve;
			listener.Stop();
		}

		// The far end of an SSH channel: answers each piece of data in upper case.
		private sealed class UpperCaseChannel : IOutgoingChannel
		{
			public SshTunnelConnection Tunnel;
			public readonly TaskCompletionSource<bool> EndOfFile = new TaskCompletionSource<bool>(), Closed = new TaskCompletionSource<bool>();

			public int Id => 7;

			public Task<int> SendAsync(ArraySlice<byte> data, CancellationToken cancellationToken)
			{
				byte[] answer = SharedArrayPool<byte>.Shared.ammrv(data.Count);
				Encoding.ASCII.GetBytes(Encoding.ASCII.GetString(data.Array, data.Offset, data.Count).ToUpperInvariant(), 0, data.Count, answer, 0);
				Tunnel.ProcessAsync(new ArraySlice<byte>(answer, 0, data.Count));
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
			public Connection() : base(null, new Logger(typeof(Connection))) { }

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
