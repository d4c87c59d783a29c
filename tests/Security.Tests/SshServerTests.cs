using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using pririvia;
using Rebex;
using Rebex.Net;
using Rebex.Net.Protocol;
using Rebex.Security.Cryptography;
using Xunit;

namespace Security.Tests
{
	// The SSH server (gnbbi/dqubd behind the shdyg listener) against OpenSSH's ssh client on loopback.
	public class SshServerTests : IDisposable
	{
		private readonly string dir = Directory.CreateTempSubdirectory("sshsrv").FullName;

		public void Dispose()
		{
			Directory.Delete(this.dir, true);
		}

		private string NewKey(string name, string type)
		{
			string path = Path.Combine(this.dir, name);
			Run("ssh-keygen", $"-q -t {type} -N \"\" -f {path}", null, out _);
			return path;
		}

		private static string Run(string file, string args, IDictionary<string, string> env, out int exitCode)
		{
			var info = new ProcessStartInfo(file, args) { RedirectStandardOutput = true, RedirectStandardError = true, RedirectStandardInput = true, UseShellExecute = false };
			if (env != null)
				foreach (var pair in env)
					info.Environment[pair.Key] = pair.Value;
			using (Process process = Process.Start(info))
			{
				process.StandardInput.Close();
				Task<string> output = process.StandardOutput.ReadToEndAsync(), error = process.StandardError.ReadToEndAsync();
				if (!process.WaitForExit(30000))
					process.Kill(true);
				process.WaitForExit();
				exitCode = process.ExitCode;
				return output.Result + "\n--stderr--\n" + error.Result;
			}
		}

		// The sub-system the library's caller hands in: echoes the command and exits with the status after "exit".
		private sealed class EchoSubsystem : nqusj
		{
			private readonly TaskCompletionSource<bool> done = new TaskCompletionSource<bool>();
			private readonly int outputSize;
			private jmwfn channel;
			private string command;

			public EchoSubsystem(int outputSize) { this.outputSize = outputSize; }
			public string kfhxq => "exec";
			public int eoamk => 131072;
			public Task ounfs => Task.CompletedTask;
			public Task oyoki => this.done.Task;
			public void ciezl(string terminalType, int columns, int rows) { }
			public Task snxts(jmwfn channel, string command) { this.channel = channel; this.command = command ?? ""; return Task.CompletedTask; }
			public Task gasts(ArraySlice<byte> data) => Task.CompletedTask;
			public Task ylxyd() => Task.CompletedTask;
			public Task gevdi() { this.done.TrySetResult(true); return Task.CompletedTask; }
			public Task DisposeAsync() => Task.CompletedTask;

			public Task jzcye()
			{
				Task.Run(async () =>
				{
					byte[] output = this.outputSize > 0 ? Enumerable.Repeat((byte)'x', this.outputSize).ToArray() : Encoding.UTF8.GetBytes(this.command + "\n");
					await this.channel.jaivf(output, 0, output.Length);
					int at = this.command.LastIndexOf("exit ", StringComparison.Ordinal);
					await this.channel.bohwq(at < 0 ? 0 : int.Parse(this.command.Substring(at + 5).Trim()));
					this.done.TrySetResult(true);
				});
				return Task.CompletedTask;
			}
		}

		private sealed class User : qqkjw, keirv
		{
			public int OutputSize;
			public object maimp() => this;
			public nqusj svomk(string subsystemName, string command, out string error) { error = null; return new EchoSubsystem(this.OutputSize); }
		}

		// The authentication setup: one known client key, the password "secret".
		private sealed class Authentication : iyarf
		{
			private readonly Server server;
			public Authentication(Server server) { this.server = server; }
			public Task zuxmr() => Task.CompletedTask;
			public bool jiwlu() => true;
			public qqkjw wbeuy() => null;
			public Task<bool> lpddl(SshPublicKey key, string algorithm) => Task.FromResult(key.GetPublicKey().SequenceEqual(this.server.ClientKey));
			public Task<ozetd> fgzvz(SshPublicKey key, byte[] data, byte[] signature, string algorithm)
			{
				bool ok = key.GetPublicKey().SequenceEqual(this.server.ClientKey) && VerifyEd25519(key.GetPublicKey(), data, signature);
				return Task.FromResult(ok ? new ozetd(this.server.User) : null);
			}
			public Task<ozetd> jkuan(string password) => Task.FromResult(password == "secret" ? new ozetd(this.server.User) : null);
			public Task<ozetd> iucoh(IntPtr context) => Task.FromResult<ozetd>(null);
			public yvzux ztpqd() => null;
			public Rebex.Security.Authentication.SspiAuthentication uicvm(IEnumerable<ObjectIdentifier> mechanisms, out ObjectIdentifier mechanism) { mechanism = null; return null; }
			public Task<bool> vojmp(string password, string newPassword) => Task.FromResult(false);
			public IEnumerable<string> pqmip() => new[] { "publickey", "password", "keyboard-interactive" };
		}

		private static bool VerifyEd25519(byte[] keyBlob, byte[] data, byte[] signatureBlob)
		{
			var key = new PacketBuffer(keyBlob);
			key.ReadSsh2String();
			byte[] publicKey = key.ReadSsh2BinaryString();
			var signature = new PacketBuffer(signatureBlob);
			if (signature.ReadSsh2String() != "ssh-ed25519")
				return false;
			using (var algorithm = new AsymmetricKeyAlgorithm())
			{
				algorithm.ImportKey(new Rebex.Security.Cryptography.Pkcs.PublicKeyInfo(Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier.Create((ObjectIdentifier)"1.3.101.112", (ObjectIdentifier)"1.3.101.112"), publicKey));
				return algorithm.VerifyMessage(data, signature.ReadSsh2BinaryString(), new SignatureParameters(Rebex.Security.Certificates.SignatureHashAlgorithm.SHA512, Rebex.Security.Certificates.SignatureHashAlgorithm.Unsupported, SignaturePadding.None, 0));
			}
		}

		private sealed class Settings : ejqie
		{
			public SshPrivateKey HostKey;
			public SshParameters Parameters = new SshParameters();
			public string[] KeyExchangeAlgorithms = SshParameters.GetSupportedKeyExchangeAlgorithms();
			protected override SshParameters lmyue() => this.Parameters;
			public override string[] fwskr(string name) => this.KeyExchangeAlgorithms.Concat(new[] { "ext-info-s", "kex-strict-s-v00@openssh.com" }).ToArray();
			public override string[] wnfvj() => this.HostKey.KeyAlgorithm == SshHostKeyAlgorithm.RSA ? new[] { "rsa-sha2-512", "rsa-sha2-256" } : new[] { new SshPublicKey(this.HostKey.GetPublicKey()).KeyAlgorithmId };
			public override pgvzi qgoeh(string name) => new pgvzi(this.HostKey, name);
			public override bool aqjoa(int size, out DiffieHellmanParameters parameters) => DiffieHellmanHelper.TryGetGroup(size, out parameters);
			public override int[] iguve() => new[] { 2048, 3072, 4096, 6144, 8192 };
		}

		private sealed class Server : donll, xrgle
		{
			public readonly Settings Settings = new Settings();
			public readonly User User = new User();
			public byte[] ClientKey;
			public readonly StringBuilder Log = new StringBuilder();
			public override string ToString() { lock (this.Log) return this.Log.ToString(); }
			public shdyg Listener;
			private int sessions;

			public Task<ccqfx> wpkmn(ssxpg session, bool renegotiation) => Task.FromResult(new ccqfx(true));
			public dtxsw tjtbk() => this.Settings;
			public iyarf labiu(ssxpg session, EndPoint remote, string service, string user) => user == "user" ? new Authentication(this) : null;

			public Task zfhye(Socket socket)
			{
				int number = Interlocked.Increment(ref this.sessions);
				var session = new dqubd(new CommunicationChannel(socket), socket.LocalEndPoint, socket.RemoteEndPoint, typeof(SshServerTests), number, number, this, this.Settings.Parameters);
				session.yytnh = new TestLogWriter(this.Log);
				return session.dcaap();
			}

			public void pezkn(LogLevel level, string message, Exception exception) { lock (this.Log) this.Log.AppendLine(message + " " + exception); }
		}

		private sealed class TestLogWriter : ILogWriter
		{
			private readonly StringBuilder log;
			public TestLogWriter(StringBuilder log) { this.log = log; }
			public LogLevel Level { get; set; } = LogLevel.Debug;
			public void Write(LogLevel level, Type objectType, int objectId, string area, string message) { lock (this.log) this.log.AppendLine(message); }
			public void Write(LogLevel level, Type objectType, int objectId, string area, string message, byte[] data, int offset, int count) => this.Write(level, objectType, objectId, area, message);
		}

		private async Task<(Server, int)> StartAsync(string hostKeyType = "ed25519")
		{
			var server = new Server();
			server.Settings.HostKey = new SshPrivateKey(NewKey("host", hostKeyType), null);
			server.ClientKey = Convert.FromBase64String(File.ReadAllText(NewKey("client", "ed25519") + ".pub").Split(' ')[1]);
			server.Listener = new shdyg(new IPEndPoint(IPAddress.Loopback, 0), "test", server);
			await server.Listener.slzng();
			await server.Listener.chlue;
			return (server, ((IPEndPoint)server.Listener.btxic).Port);
		}

		private string Ssh(int port, string options, string command, out int exitCode, IDictionary<string, string> env = null)
		{
			return Run("ssh", $"-p {port} -o StrictHostKeyChecking=no -o UserKnownHostsFile=/dev/null -o ConnectTimeout=20 {options} user@127.0.0.1 \"{command}\"", env, out exitCode);
		}

		[Fact]
		public async Task ExecWithKnownKeyReturnsOutputAndExitStatus()
		{
			var (server, port) = await StartAsync();
			string output = Ssh(port, $"-i {this.dir}/client -o BatchMode=yes", "echo hi; exit 3", out int exitCode);
			Assert.True(exitCode == 3, output + server);
			Assert.StartsWith("echo hi; exit 3\n", output);

			NewKey("other", "ed25519");
			output = Ssh(port, $"-i {this.dir}/other -o BatchMode=yes", "echo hi", out exitCode);
			Assert.Equal(255, exitCode);
			Assert.Contains("Permission denied (publickey,password,keyboard-interactive)", output);
			await server.Listener.StopAsync();
		}

		[Fact]
		public async Task EveryKeyExchangeCipherAndMacConnects()
		{
			foreach (string hostKeyType in new[] { "ed25519", "ecdsa", "rsa" })
			{
				var (server, port) = await StartAsync(hostKeyType);
				string fingerprint = Run("ssh-keygen", $"-lf {this.dir}/host.pub", null, out _).Split(' ')[1];
				var tries = new List<string> { "" };
				if (hostKeyType == "ed25519")
				{
					tries.AddRange(new[] { "curve25519-sha256", "ecdh-sha2-nistp256", "ecdh-sha2-nistp384", "ecdh-sha2-nistp521", "diffie-hellman-group14-sha256", "diffie-hellman-group16-sha512", "diffie-hellman-group18-sha512", "diffie-hellman-group-exchange-sha256" }.Select(kex => "-o KexAlgorithms=" + kex));
					tries.AddRange(SshParameters.GetSupportedEncryptionAlgorithms().Select(cipher => "-c " + cipher));
					tries.AddRange(SshParameters.GetSupportedMacAlgorithms().Select(mac => "-c aes128-ctr -m " + mac));
					tries.Add("-C");
					server.Settings.Parameters.Compression = true;
				}
				foreach (string options in tries)
				{
					string output = Ssh(port, $"-v -i {this.dir}/client -o BatchMode=yes {options}", "exit 5", out int exitCode);
					Assert.True(exitCode == 5, options + "\n" + output + server);
					Assert.Contains("Server host key: " + new SshPublicKey(server.Settings.HostKey.GetPublicKey()).KeyAlgorithmId + " " + fingerprint, output);
					Assert.Contains(options == "-C" ? "compression: zlib" : "compression: none", output);
				}
				await server.Listener.StopAsync();
				foreach (string file in Directory.GetFiles(this.dir))
					File.Delete(file);
			}
		}

		[Fact]
		public async Task PasswordAndKeyboardInteractiveAcceptOnlyThePassword()
		{
			var (server, port) = await StartAsync();
			string askpass = Path.Combine(this.dir, "askpass");
			File.WriteAllText(askpass, "#!/bin/sh\necho \"$TEST_PASSWORD\"\n");
			File.SetUnixFileMode(askpass, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
			foreach (string method in new[] { "password", "keyboard-interactive" })
			{
				foreach (string password in new[] { "secret", "wrong" })
				{
					var env = new Dictionary<string, string> { ["SSH_ASKPASS"] = askpass, ["SSH_ASKPASS_REQUIRE"] = "force", ["DISPLAY"] = ":0", ["TEST_PASSWORD"] = password };
					string output = Ssh(port, $"-o PreferredAuthentications={method} -o PubkeyAuthentication=no -o NumberOfPasswordPrompts=1", "exit 4", out int exitCode, env);
					Assert.True(exitCode == (password == "secret" ? 4 : 255), method + " " + password + "\n" + output + server);
				}
			}
			await server.Listener.StopAsync();
		}

		[Fact]
		public async Task RejectingSessionSendsItsDisconnectText()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Task reject = Task.Run(async () =>
			{
				Socket socket = await listener.AcceptSocketAsync();
				await vcord.wqjxo(new CommunicationChannel(socket), socket.LocalEndPoint, socket.RemoteEndPoint, "Too many connections, try later.", 11, new SshParameters());
			});
			string output = Ssh(((IPEndPoint)listener.LocalEndpoint).Port, "-o BatchMode=yes", "exit", out int exitCode);
			await reject;
			listener.Stop();
			Assert.Equal(255, exitCode);
			Assert.Contains("Too many connections, try later.", output);
		}

		[Fact]
		public async Task ChannelSendsNoMoreThanTheClientsWindow()
		{
			// ssh opens its session channel with a 2 MB window: 3 MB arrive only if the server waits for WINDOW_ADJUST.
			var (server, port) = await StartAsync();
			server.User.OutputSize = 3 << 20;
			string output = Ssh(port, $"-i {this.dir}/client -o BatchMode=yes", "data", out int exitCode);
			Assert.True(exitCode == 0, output.Substring(output.IndexOf("--stderr--")) + server);
			Assert.Equal((3 << 20) + 1, output.IndexOf("\n--stderr--") + 1);
			await server.Listener.StopAsync();
		}

		[Fact]
		public async Task KexInitWithNoCommonAlgorithmIsRefused()
		{
			var (server, port) = await StartAsync();
			using (var client = new TcpClient())
			{
				await client.ConnectAsync(IPAddress.Loopback, port);
				NetworkStream stream = client.GetStream();
				var kexInit = new PacketBuffer();
				kexInit.lxcdh(new MSG_KEXINIT(new[] { "unknown-kex" }, new[] { "ssh-ed25519" }, new[] { "aes128-ctr" }, new[] { "hmac-sha2-256" }, new[] { "none" }));
				byte[] payload = kexInit.ToArray();
				var packet = new PacketBuffer();
				packet.WriteInt32(payload.Length + 5);
				packet.WriteByte(4);
				packet.WriteRawBytes(payload, 0, payload.Length);
				packet.WriteRawBytes(new byte[4], 0, 4);
				byte[] hello = Encoding.ASCII.GetBytes("SSH-2.0-Test\r\n");
				await stream.WriteAsync(hello.Concat(packet.ToArray()).ToArray());
				var received = new MemoryStream();
				await stream.CopyToAsync(received).WaitAsync(TimeSpan.FromSeconds(20));
				byte[] data = received.ToArray();
				int offset = Array.IndexOf(data, (byte)'\n') + 1;
				var types = new List<byte>();
				PacketBuffer disconnect = null;
				while (offset < data.Length)
				{
					int length = (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
					types.Add(data[offset + 5]);
					if (data[offset + 5] == 1)
						disconnect = new PacketBuffer(data.Skip(offset + 6).Take(length - 2 - data[offset + 4]).ToArray());
					offset += 4 + length;
				}
				Assert.Equal(new byte[] { 20, 1 }, types.ToArray());
				var message = new MSG_DISCONNECT(disconnect);
				Assert.Equal(3, message.ReasonCode);
				Assert.Equal("No common key exchange algorithms.", message.Description);
			}
			await server.Listener.StopAsync();
		}

		[Fact]
		public async Task PacketWithBadMacEndsTheSessionWithDisconnect()
		{
			// A proxy flips the last byte of the first client data after its NEWKEYS: the first encrypted packet's MAC.
			var (server, port) = await StartAsync();
			var proxy = new TcpListener(IPAddress.Loopback, 0);
			proxy.Start();
			Task relay = Task.Run(async () =>
			{
				using (TcpClient client = await proxy.AcceptTcpClientAsync())
				using (var upstream = new TcpClient())
				{
					await upstream.ConnectAsync(IPAddress.Loopback, port);
					NetworkStream fromClient = client.GetStream(), toServer = upstream.GetStream();
					Task back = toServer.CopyToAsync(fromClient).ContinueWith(_ => client.Client.Shutdown(SocketShutdown.Send));
					var plain = new MemoryStream();
					bool encrypted = false, flipped = false;
					byte[] buffer = new byte[65536];
					int count;
					while ((count = await fromClient.ReadAsync(buffer)) > 0)
					{
						if (encrypted && !flipped)
						{
							buffer[count - 1] ^= 1;
							flipped = true;
						}
						else if (!encrypted)
						{
							plain.Write(buffer, 0, count);
							byte[] seen = plain.ToArray();
							int offset = Array.IndexOf(seen, (byte)'\n') + 1;
							while (offset > 0 && offset + 6 <= seen.Length && !encrypted)
							{
								int length = (seen[offset] << 24) | (seen[offset + 1] << 16) | (seen[offset + 2] << 8) | seen[offset + 3];
								encrypted = seen[offset + 5] == 21 && offset + 4 + length <= seen.Length;
								offset += 4 + length;
							}
							if (encrypted && offset < seen.Length)
							{
								buffer[count - 1] ^= 1;
								flipped = true;
							}
						}
						await toServer.WriteAsync(buffer, 0, count);
					}
					await back;
				}
			});
			string output = Ssh(((IPEndPoint)proxy.LocalEndpoint).Port, $"-i {this.dir}/client -o BatchMode=yes -c aes128-ctr -m hmac-sha2-256", "exit 1", out int exitCode);
			proxy.Stop();
			Assert.Equal(255, exitCode);
			Assert.True(output.Contains(":11: Internal server error."), output + server);
			Assert.Contains("Error while decrypting data.", server.ToString());
			await server.Listener.StopAsync();
		}

		[Theory]
		[InlineData("mlkem768x25519-sha256")]
		[InlineData("mlkem768nistp256-sha256")]
		[InlineData("mlkem1024nistp384-sha384")]
		public async Task ClientSessionCompletesHybridKeyExchange(string kex)
		{
			var (server, port) = await StartAsync();
			server.Settings.KeyExchangeAlgorithms = new[] { kex };
			using (SshSession session = new SshSession())
			{
				session.Connect("127.0.0.1", port);
				Assert.Contains(kex + " (", session.Cipher.ToString());
				Assert.Equal(server.Settings.HostKey.Fingerprint.ToString(), session.ServerKey.Fingerprint.ToString());
				session.wfzbj(new coctw("ssh-userauth"), false);
				byte[] accept = session.xgztk(epwuc.wragq);
				new ngbth(accept, 0, accept.Length, Encoding.UTF8);
			}
			await server.Listener.StopAsync();
		}
	}
}
