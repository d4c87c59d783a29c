using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using pririvia;
using HttpLib.Agent;
using Rebex.Net;
using Rebex.Net.Protocol;
using Rebex.Security.Cryptography.Pkcs;
using SshKeyFormats;
using Xunit;

namespace Security.Tests
{
	public class SshWireTests
	{
		private static string Run(string file, params string[] args)
		{
			ProcessStartInfo info = new ProcessStartInfo(file);
			foreach (string arg in args)
			{
				info.ArgumentList.Add(arg);
			}
			info.RedirectStandardOutput = true;
			info.RedirectStandardError = true;
			using (Process process = Process.Start(info))
			{
				string output = process.StandardOutput.ReadToEnd();
				process.StandardError.ReadToEnd();
				process.WaitForExit();
				Assert.Equal(0, process.ExitCode);
				return output;
			}
		}

		// Makes a key with ssh-keygen in a temporary directory and returns what "ssh-keygen -lf"
		// prints ("<bits> SHA256:<hash> <comment> (<type>)"), the public key blob and the private
		// section of the unencrypted OpenSSH key file, positioned after its key type.
		private static string[] MakeKey(string type, string bits, out byte[] publicBlob, out SshDataBuffer privateSection, out string keyType)
		{
			string dir = Path.Combine(Path.GetTempPath(), "sshwire-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			try
			{
				string key = Path.Combine(dir, "key");
				Run("ssh-keygen", "-q", "-t", type, "-b", bits, "-N", "", "-C", "test", "-f", key);
				string[] fingerprint = Run("ssh-keygen", "-l", "-E", "sha256", "-f", key + ".pub").Split(' ');
				publicBlob = Convert.FromBase64String(File.ReadAllText(key + ".pub").Split(' ')[1]);

				string[] lines = File.ReadAllLines(key);
				SshDataBuffer file = new SshDataBuffer(Convert.FromBase64String(string.Concat(lines[1..^1])));
				file.ReadBytes(15); // "openssh-key-v1\0"
				Assert.Equal("none", file.ReadSsh2String());
				file.SkipBlob(); // kdf name
				file.SkipBlob(); // kdf options
				Assert.Equal(1, file.ReadInt32());
				Assert.Equal(publicBlob, file.ReadBlob());
				privateSection = new SshDataBuffer(file.ReadBlob());
				Assert.Equal(privateSection.ReadInt32(), privateSection.ReadInt32());
				keyType = privateSection.ReadSsh2String();
				return fingerprint;
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}

		[Theory]
		[InlineData("rsa", "3072", SshHostKeyAlgorithm.RSA)]
		[InlineData("ecdsa", "256", SshHostKeyAlgorithm.ECDsaNistP256)]
		[InlineData("ed25519", "256", SshHostKeyAlgorithm.ED25519)]
		public void KeysGiveSameFingerprintAsSshKeygen(string type, string bits, SshHostKeyAlgorithm algorithm)
		{
			string[] expected = MakeKey(type, bits, out byte[] blob, out SshDataBuffer privateSection, out string keyType);

			SshPublicKey publicKey = new SshPublicKey(blob);
			Assert.Equal(expected[1], publicKey.Fingerprint.ToString());
			Assert.Equal(int.Parse(expected[0]), publicKey.KeySize);
			Assert.Equal(algorithm, publicKey.KeyAlgorithm);

			// The private key read through the key format gives back the same public key.
			IKeyBlobFormat format = type == "rsa" ? new RsaKeyFormat() : type == "ecdsa" ? new EcdsaKeyFormat() : new Ed25519KeyFormat();
			PrivateKeyInfo key = format.ReadPrivateKey(privateSection, keyType);
			KeyBlobPair blobs = format.CreateKeyBlobs(key, keyType);
			Assert.Equal(expected[1], new SshPublicKey(blobs.PublicBlob).Fingerprint.ToString());
		}

		[Fact]
		public void PrivateKeysLoadFromSshKeygenFiles()
		{
			string dir = Path.Combine(Path.GetTempPath(), "sshkey-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			try
			{
				string ed25519 = Path.Combine(dir, "ed25519"), rsa = Path.Combine(dir, "rsa");
				Run("ssh-keygen", "-q", "-t", "ed25519", "-N", "", "-f", ed25519);
				Run("ssh-keygen", "-q", "-t", "rsa", "-b", "2048", "-m", "PKCS8", "-N", "pass phrase", "-f", rsa);

				SshPrivateKey key = new SshPrivateKey(ed25519, null);
				Assert.Equal(SshHostKeyAlgorithm.ED25519, key.KeyAlgorithm);
				Assert.Equal(Run("ssh-keygen", "-l", "-E", "sha256", "-f", ed25519).Split(' ')[1], key.Fingerprint.ToString());
				key = new SshPrivateKey(rsa, "pass phrase");
				Assert.Equal(SshHostKeyAlgorithm.RSA, key.KeyAlgorithm);
				Assert.Equal(File.ReadAllText(rsa + ".pub").Split(' ')[1], Convert.ToBase64String(key.GetPublicKey()));
				Assert.Throws<SshException>(() => new SshPrivateKey(rsa, "wrong phrase"));
				Assert.Throws<SshException>(() => new SshPrivateKey(rsa, null));
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}

		private static byte[] Serialize(Packet packet)
		{
			PacketBuffer writer = new PacketBuffer();
			((IPacket)packet).Serialize(writer);
			return writer.ToArray();
		}

		[Fact]
		public void KexInitKeepsNameListsThroughWriteAndRead()
		{
			MSG_KEXINIT sent = new MSG_KEXINIT(
				new[] { "curve25519-sha256", "ext-info-s" },
				new[] { "ssh-ed25519", "rsa-sha2-256" },
				new[] { "aes128-ctr" },
				new[] { "hmac-sha2-256", "hmac-sha2-512" },
				new[] { "none" });
			byte[] data = Serialize(sent);

			PacketBuffer reader = new PacketBuffer(data);
			Assert.Equal((byte)PacketType.KexInit, reader.ReadByte());
			MSG_KEXINIT received = new MSG_KEXINIT(reader);

			Assert.Equal(sent.KexAlgorithms, received.KexAlgorithms);
			Assert.Equal(sent.HostKeyAlgorithms, received.HostKeyAlgorithms);
			Assert.Equal(new[] { "aes128-ctr" }, received.EncryptionAlgorithmsServerToClient);
			Assert.Equal(sent.MacAlgorithmsClientToServer, received.MacAlgorithmsClientToServer);
			Assert.Equal(new[] { "none" }, received.CompressionAlgorithmsServerToClient);
			Assert.False(received.FirstKexPacketFollows);
			Assert.Equal("curve25519-sha256", sent.NegotiateKexAlgorithm(received));

			// The server's offer survives SshServerInfo's own serialization too.
			SshServerInfo info = SshServerInfo.Deserialize(new SshServerInfo(received).Serialize());
			Assert.Equal(sent.MacAlgorithmsServerToClient, info.MacAlgorithmsServerToClient);
			Assert.True(info.SupportsExtensionNegotiation);
		}

		[Fact]
		public void TruncatedPacketRaisesParseError()
		{
			byte[] data = Serialize(new MSG_KEXINIT(new[] { "curve25519-sha256" }, new[] { "ssh-ed25519" }, new[] { "aes128-ctr" }, new[] { "hmac-sha2-256" }, new[] { "none" }));
			byte[] truncated = new byte[data.Length - 6];
			Array.Copy(data, truncated, truncated.Length);

			PacketBuffer reader = new PacketBuffer(truncated);
			reader.ReadByte();
			SshException error = Assert.Throws<SshException>(() => new MSG_KEXINIT(reader));
			Assert.IsType<ReaderException>(error.InnerException);
		}
	
		[Fact]
		public void DisconnectMessageRoundTripsAndRejectsTruncatedData()
		{
			byte[] data = new vztkn(11, "Connection closed.").GetBytes(Encoding.UTF8);

			vztkn received = new vztkn(data, 0, data.Length, Encoding.UTF8);
			Assert.Equal(SshProblem.bfkcq, received.npekl);
			Assert.Equal("Connection closed", received.qowbw);

			Assert.Throws<InvalidOperationException>(() => new vztkn(data, 0, data.Length - 1, Encoding.UTF8));
			SshException error = Assert.Throws<SshException>(() => new ecpid(data, 0, data.Length, Encoding.UTF8));
			Assert.Equal(SshProblem.PacketParseError, error.rxnfv);
		}

		[Fact]
		public void AgentListsSignsLocksAndRemovesKeys()
		{
			string dir = Path.Combine(Path.GetTempPath(), "sshagent-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			// .NET opens the pipe "openssh-ssh-agent" as this socket on Linux.
			string socket = Path.Combine(Path.GetTempPath(), "CoreFxPipe_openssh-ssh-agent");
			File.Delete(socket);
			Process agent = Process.Start("ssh-agent", new[] { "-D", "-a", socket });
			try
			{
				string ed25519 = Path.Combine(dir, "ed25519"), rsa = Path.Combine(dir, "rsa");
				Run("ssh-keygen", "-q", "-t", "ed25519", "-N", "", "-C", "agent key", "-f", ed25519);
				Run("ssh-keygen", "-q", "-t", "rsa", "-b", "2048", "-N", "", "-C", "rsa key", "-f", rsa);
				string fingerprint = Run("ssh-keygen", "-l", "-E", "sha256", "-f", ed25519 + ".pub").Split(' ')[1];
				for (int i = 0; i < 100 && !File.Exists(socket); i++)
				{
					System.Threading.Thread.Sleep(50);
				}
				ProcessStartInfo add = new ProcessStartInfo("ssh-add") { ArgumentList = { ed25519, rsa }, RedirectStandardError = true };
				add.Environment["SSH_AUTH_SOCK"] = socket;
				using (Process process = Process.Start(add))
				{
					process.WaitForExit();
					Assert.Equal(0, process.ExitCode);
				}

				AgentMessageHandler<byrex> client = new AgentMessageHandler<byrex>(SshAuthenticationAgentType.OpenSsh);
				OneOrMany<SshAgentKey> keys = client.GetKeys();
				Assert.Equal(2, keys.Count);
				SshAgentKey listed = keys[0], rsaKey = keys[1];
				Assert.Equal(fingerprint, listed.rgdeq.ToString());
				Assert.Equal("agent key", listed.weoko);
				Assert.Equal(SshHostKeyAlgorithm.RSA, rsaKey.ljxne);

				// The agent's signatures verify with the listed public keys, and not over other data.
				byte[] data = Encoding.ASCII.GetBytes("data to sign");
				SshPublicKey ed25519Key = new SshPublicKey(listed.ppkfq()), rsaPublicKey = new SshPublicKey(rsaKey.ppkfq());
				byte[] signature = listed.kqagi(data, "ssh-ed25519", false);
				Assert.True(ed25519Key.VerifySignature("ssh-ed25519", data, signature));
				Assert.False(ed25519Key.VerifySignature("ssh-ed25519", Encoding.ASCII.GetBytes("other data"), signature));
				signature = rsaKey.kqagi(data, "rsa-sha2-512", false);
				Assert.True(rsaPublicKey.VerifySignature("rsa-sha2-512", data, signature));
				Assert.False(rsaPublicKey.VerifySignature("rsa-sha2-256", data, signature));

				// A locked agent lists nothing and refuses a wrong password.
				client.Lock("secret");
				Assert.Equal(0, client.GetKeys().Count);
				Assert.Throws<SshException>(() => client.Unlock("wrong"));
				client.Unlock("secret");

				client.RemoveIdentity(listed);
				Assert.Equal(rsaKey.rgdeq.ToString(), client.GetKeys()[0].rgdeq.ToString());

				// An agent that closes in the middle of its reply ends the request with an error.
				agent.Kill();
				agent.WaitForExit();
				File.Delete(socket);
				using (var listener = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.Unix, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Unspecified))
				{
					listener.Bind(new System.Net.Sockets.UnixDomainSocketEndPoint(socket));
					listener.Listen(1);
					System.Threading.Tasks.Task.Run(() =>
					{
						using (var peer = listener.Accept())
						{
							peer.Receive(new byte[1024]);
							peer.Send(new byte[] { 0, 0, 0, 100, 12 });
						}
					});
					var request = System.Threading.Tasks.Task.Run(() => Record.Exception(() => client.GetKeys()));
					Assert.True(request.Wait(10000));
					Assert.IsType<SshException>(request.Result);
				}
			}
			finally
			{
				agent.Kill();
				agent.WaitForExit();
				File.Delete(socket);
				Directory.Delete(dir, true);
			}
		}

		[Fact]
		public async System.Threading.Tasks.Task ChannelWriteStreamRefusesWritesWhileOneIsSending()
		{
			var sender = new GatedSender();
			var stream = new SshChannelWriteStream(sender);
			System.Threading.Tasks.Task first = stream.WriteAsync(new byte[4], 0, 4, System.Threading.CancellationToken.None);
			// A refused write leaves the running one in progress: the next write is refused too.
			for (int i = 0; i < 2; i++)
			{
				Assert.IsType<InvalidOperationException>(stream.WriteAsync(new byte[1], 0, 1, System.Threading.CancellationToken.None).Exception?.InnerException);
			}
			Assert.Equal(1, sender.Calls);
			sender.Gate.SetResult(4);
			await first;
		}

		private sealed class GatedSender : gquqe
		{
			public readonly System.Threading.Tasks.TaskCompletionSource<int> Gate = new System.Threading.Tasks.TaskCompletionSource<int>();
			public int Calls;
			public System.Threading.Tasks.Task<int> oeaao(int p0, ArraySlice<byte> p1, System.Threading.CancellationToken p2) { Calls++; return Gate.Task; }
			public System.Threading.Tasks.Task<int> jaivf(byte[] p0, int p1, int p2) => throw new NotSupportedException();
			public System.Threading.Tasks.Task<int> drimr(int p0, byte[] p1, int p2, int p3) => throw new NotSupportedException();
			public System.Threading.Tasks.Task<int> hllsr(ArraySlice<byte> p0) => throw new NotSupportedException();
			public System.Threading.Tasks.Task<int> enfto(ArraySlice<byte> p0, System.Threading.CancellationToken p1) => throw new NotSupportedException();
			public System.Threading.Tasks.Task<int> vstis(int p0, ArraySlice<byte> p1) => throw new NotSupportedException();
			public System.Threading.Tasks.Task iawwb() => throw new NotSupportedException();
			public System.Threading.Tasks.Task bohwq(int? p0) => throw new NotSupportedException();
			public System.Threading.Tasks.Task hnzej() => throw new NotSupportedException();
			public string smjzk => null;
			public bool hycdu => false;
			public int dralv => 0;
		}
	}
}
