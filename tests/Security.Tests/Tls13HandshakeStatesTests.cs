using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using pririvia;
using Rebex.Net;
using Rebex.Net.Tls13;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Security.Certificates;
using Xunit;

namespace Security.Tests
{
	// The handshake states of either end against a real TLS 1.3 peer, with the records written and
	// read here over the project's record protection: the states decide what is sent and with
	// which keys.
	public class Tls13HandshakeStatesTests
	{
		private sealed class Verifier : ICertificateVerifier
		{
			public string CommonName;
			public CertificateChain Chain;
			public TlsCertificateAcceptance Answer = TlsCertificateAcceptance.Accept;

			public TlsCertificateAcceptance Verify(TlsSocket socket, string commonName, CertificateChain certificateChain)
			{
				this.CommonName = commonName;
				this.Chain = certificateChain;
				return this.Answer;
			}
		}

		private sealed class Client
		{
			private readonly Stream stream;
			private readonly repnk reader;
			private readonly HandshakeStateId connected;
			private HandshakeState state;
			private KeyScheduleResult keys;
			private byte[] pending = new byte[0];

			public Client(Stream stream, HandshakeState start, HandshakeStateId connected)
			{
				this.connected = connected;
				this.stream = stream;
				var readers = new Dictionary<HandshakeType, repnk>();
				var versions = new onidu();
				readers[HandshakeType.ClientHello] = new azozo(versions, lcclm.cdvvz);
				readers[HandshakeType.ServerHello] = new owddi(versions, lcclm.cdvvz);
				readers[HandshakeType.EncryptedExtensions] = new ambeg(versions, lcclm.cdvvz);
				readers[HandshakeType.CertificateRequest] = new tgirj(versions, lcclm.cdvvz);
				readers[HandshakeType.Certificate] = new inlxk(versions, lcclm.cdvvz);
				readers[HandshakeType.CertificateVerify] = new renng(versions, lcclm.cdvvz);
				readers[HandshakeType.Finished] = new srrde(versions, lcclm.cdvvz);
				readers[HandshakeType.NewSessionTicket] = new bmdgc(versions, lcclm.cdvvz);
				readers[HandshakeType.KeyUpdate] = new odhlm(versions, lcclm.cdvvz);
				this.reader = new llzyy(readers, versions, lcclm.cdvvz);
				this.state = start;
			}

			public HandshakeStateId State => this.state.xpnyu;

			public DataflowFailure Error;

			// Runs a message through the states as kecyo does and sends what the step gives.
			public void Handle(Tls13HandshakeMessage message)
			{
				Tls13Result<HandshakeTransition> result = message.jajxd(this.state);
				if (result.IsError)
				{
					this.Error = result.Error;
					return;
				}
				HandshakeTransition step = result.Value;
				if (!ReferenceEquals(step.xnsdv, this.state))
				{
					this.state = step.xnsdv;
					step = new dextq(step).jajxd(this.state).Value;
				}
				foreach (mziyi item in step.pcggc)
				{
					item.ibrad();
					this.Write(item.ngwki.jqwbb, ContentType.Handshake, item.cjtav);
				}
				if (step.jrbre.HasValue)
				{
					this.keys = step.jrbre.GetValue();
				}
			}

			public void Write(ArraySlice<byte> payload, ContentType type, Optional<KeyScheduleResult> protection)
			{
				byte[] record;
				if (protection.IsEmpty)
				{
					record = new byte[5 + payload.Count];
					record[0] = (byte)type;
					record[1] = 3;
					record[2] = 3;
					record[3] = (byte)(payload.Count >> 8);
					record[4] = (byte)payload.Count;
					payload.ToArray().CopyTo(record, 5);
				}
				else
				{
					KeyScheduleResult keys = protection.GetValue();
					record = new uflfq(new DefaultRandomGeneratorFactory()).otsox(payload, type, keys.zkklu, keys.mnvef).Value.ytpad.ToArray();
				}
				this.stream.Write(record, 0, record.Length);
			}

			public void Send(string text)
			{
				this.Write(Encoding.ASCII.GetBytes(text), ContentType.ApplicationData, this.keys);
			}

			// Reads records, handing their handshake messages to the states, until application data
			// or, with untilConnected, the end of the handshake.
			public string Receive(bool untilConnected = false)
			{
				while ((!untilConnected || this.state.xpnyu != this.connected) && this.Error == null)
				{
					byte[] header = ReadExactly(5);
					byte[] body = ReadExactly((header[3] << 8) | header[4]);
					if (header[0] == 20)
					{
						continue;
					}
					ArraySlice<byte> content = body;
					if (header[0] == 23)
					{
						byte[] record = new byte[5 + body.Length];
						header.CopyTo(record, 0);
						body.CopyTo(record, 5);
						Tls13Result<DeserializeRecordResult> read = new mbtwu(lcclm.cdvvz).lkepp(record, Optional<njqrw>.None, this.keys.gmmob, this.keys.mnvef);
						Assert.True(read.IsValue, read.IsError ? read.Error.rszvx + " " + read.Error.nriii.xsyee(e => e.ToString(), () => "") : "");
						if (read.Value.ajzmt == ContentType.ApplicationData)
						{
							return Encoding.ASCII.GetString(read.Value.uizqx.ToArray());
						}
						Assert.True(read.Value.ajzmt == ContentType.Handshake, read.Value.ajzmt + " " + Convert.ToHexString(read.Value.uizqx.ToArray()));
						content = read.Value.uizqx.ToArray();
					}
					byte[] joined = new byte[this.pending.Length + content.Count];
					this.pending.CopyTo(joined, 0);
					content.ToArray().CopyTo(joined, this.pending.Length);
					content = joined;
					this.pending = new byte[0];
					while (content.Count > 0)
					{
						tujim<Tls13HandshakeMessage> message = this.reader.pnvjz(content);
						if (message.glner.IsEmpty)
						{
							this.pending = content.ToArray();
							break;
						}
						content = message.cnbvr;
						this.Handle(message.glner.GetValue());
					}
				}
				return null;
			}

			private byte[] ReadExactly(int count)
			{
				byte[] buffer = new byte[count];
				this.stream.ReadExactly(buffer, 0, count);
				return buffer;
			}
		}

		private static Client Connect(Stream stream, ICertificateVerifier verifier, out hqsjc session, CertificateChain own, params NamedGroup[] groups)
		{
			return Connect(stream, verifier, out session, own, null, false, groups);
		}

		private static Client Connect(Stream stream, ICertificateVerifier verifier, out hqsjc session, CertificateChain own, PskSessionTicket ticket, bool pskOnly, params NamedGroup[] groups)
		{
			var parameters = new TlsParameters { CertificateVerifier = verifier, Certificate = own };
			parameters.SetApplicationLayerProtocols("x-test");
			session = new hqsjc();
			var services = new ijnsf { yjjtd = new teaol(null, parameters), xqecj = new Optional<lbkas>(session) };
			var settings = new jlhvt(
				new[] { StandardCipherSuite.TLS_AES_256_GCM_SHA384, StandardCipherSuite.TLS_AES_128_GCM_SHA256 },
				new[] { new TlsKeyShare(NamedGroup.x25519, true), new TlsKeyShare(NamedGroup.secp256r1, false), new TlsKeyShare(NamedGroup.secp384r1, false) },
				new[] { TlsSignatureSchemeID.RSA_PSS_RSAE_SHA256, TlsSignatureSchemeID.ECDSA_SECP256R1_SHA256 });
			settings = new jlhvt(settings.tpdqd, settings.ovxld, settings.xdtii, groups, settings.veksk);
			settings.lqxkc = new ServerName("localhost");
			settings.vsosv = TlsProtocolVersion.qwamk;
			settings.bseze = parameters;
			if (ticket != null)
			{
				settings.gnuzd = ticket;
				settings.ncuwj = pskOnly ? PskKeyExchangeMode.psk_ke : PskKeyExchangeMode.psk_dhe_ke;
			}
			var client = new Client(stream, new nfiqc().xesto(1, services, new Logger(typeof(Tls13HandshakeStatesTests))), HandshakeStateId.opdko);
			client.Handle(new wvcwy(settings));
			client.Receive(true);
			return client;
		}

		private static CertificateChain WithKey(X509Certificate2 certificate)
		{
			var chain = new CertificateChain();
			chain.Add(Certificate.tyrcu(certificate.RawData, new Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo(certificate.GetRSAPrivateKey().ExportParameters(true)), false));
			return chain;
		}

		private static X509Certificate2 CreateCertificate(string name = "localhost")
		{
			using (RSA rsa = RSA.Create(2048))
			{
				var request = new CertificateRequest("CN=" + name, rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
				using (X509Certificate2 certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1)))
				{
					return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pfx), null);
				}
			}
		}

		// A handshake with .NET's SslStream as the TLS 1.3 server: ClientHello with key shares,
		// the server's flight checked (certificate through the verifier, CertificateVerify,
		// Finished), the client's certificate and CertificateVerify that the server asks for, ALPN
		// agreed, then a KeyUpdate that asks the server for one too, and application
		// data both ways under the updated keys. A certificate that the verifier does not accept
		// ends the handshake with unknown_ca.
		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public async Task HandshakeWithSslStreamServer(bool trusted)
		{
			using X509Certificate2 certificate = CreateCertificate();
			using X509Certificate2 clientCertificate = CreateCertificate("client");
			string clientSubject = null;
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Task server = Task.Run(async () =>
			{
				using TcpClient accepted = await listener.AcceptTcpClientAsync();
				using var ssl = new SslStream(accepted.GetStream());
				await ssl.AuthenticateAsServerAsync(new SslServerAuthenticationOptions
				{
					ServerCertificate = certificate,
					EnabledSslProtocols = SslProtocols.Tls13,
					ApplicationProtocols = new List<SslApplicationProtocol> { new SslApplicationProtocol("x-test") },
					ClientCertificateRequired = true,
					RemoteCertificateValidationCallback = (sender, remote, chain, errors) => (clientSubject = remote.Subject) != null,
				});
				if (!trusted)
				{
					return;
				}
				byte[] buffer = new byte[4];
				await ssl.ReadExactlyAsync(buffer, 0, 4);
				await ssl.WriteAsync(Encoding.ASCII.GetBytes("pong:" + Encoding.ASCII.GetString(buffer)));
			});
			try
			{
				using var tcp = new TcpClient();
				await tcp.ConnectAsync(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
				var verifier = new Verifier { Answer = trusted ? TlsCertificateAcceptance.Accept : TlsCertificateAcceptance.UnknownAuthority };
				hqsjc session;
				Client client = Connect(tcp.GetStream(), verifier, out session, WithKey(clientCertificate), NamedGroup.x25519);
				if (!trusted)
				{
					Assert.Equal(Tls13AlertDescription.UnknownCa, client.Error.pmgrk.GetValue().dmuvu);
					return;
				}
				client.Handle(new dntlj());
				client.Send("ping");
				Assert.Equal("pong:ping", client.Receive());
				Assert.Equal(HandshakeStateId.opdko, client.State);
				Assert.Equal("x-test", session.ceozc);
				Assert.Equal("localhost", verifier.CommonName);
				Assert.Equal("CN=localhost", verifier.Chain.LeafCertificate.GetSubjectName());
				Assert.Equal(TlsProtocol.TLS13, session.coorl.GetValue().Protocol);
				Assert.Equal("CN=client", clientSubject);
				await server;
			}
			finally
			{
				listener.Stop();
			}
		}

		// openssl s_server with only P-384 answers the x25519 key share with a HelloRetryRequest;
		// the second ClientHello carries a P-384 share and the page arrives. A second connection
		// offers the session ticket of the first: the server resumes by PSK (psk_dhe_ke, the binder
		// computed again after the HelloRetryRequest) and sends no certificate; a third offers only
		// psk_ke and resumes with no key exchange.
		[Fact]
		public void HelloRetryRequestFromOpenssl()
		{
			string directory = Directory.CreateTempSubdirectory().FullName;
			using X509Certificate2 certificate = CreateCertificate();
			File.WriteAllText(Path.Combine(directory, "cert.pem"), certificate.ExportCertificatePem());
			File.WriteAllText(Path.Combine(directory, "key.pem"), certificate.GetRSAPrivateKey().ExportPkcs8PrivateKeyPem());
			var free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			var info = new System.Diagnostics.ProcessStartInfo("openssl") { WorkingDirectory = directory, RedirectStandardOutput = true, RedirectStandardError = true };
			foreach (string arg in new[] { "s_server", "-tls1_3", "-groups", "P-384", "-allow_no_dhe_kex", "-www", "-cert", "cert.pem", "-key", "key.pem", "-accept", "127.0.0.1:" + port })
			{
				info.ArgumentList.Add(arg);
			}
			using var server = System.Diagnostics.Process.Start(info);
			try
			{
				PskSessionTicket ticket = null;
				for (int connection = 0; connection < 3; connection++)
				{
					using var tcp = new TcpClient();
					for (int i = 0; !tcp.Connected; i++)
					{
						try
						{
							tcp.Connect(IPAddress.Loopback, port);
						}
						catch (SocketException) when (i < 50)
						{
							System.Threading.Thread.Sleep(100);
						}
					}
					hqsjc session;
					Client client = Connect(tcp.GetStream(), new Verifier(), out session, null, ticket, connection == 2, NamedGroup.x25519);
					Assert.Equal(HandshakeStateId.opdko, client.State);
					client.Send("GET / HTTP/1.0\r\n\r\n");
					Assert.StartsWith("HTTP/1.0 200 ok", client.Receive());
					Assert.Equal(connection == 0, session.aanjd.Count > 0);
					ticket = session.aotnq;
					Assert.NotNull(ticket);
				}
			}
			finally
			{
				server.Kill();
				Directory.Delete(directory, true);
			}
		}

		// The server's states: the project's own client states
		// (whose x25519 share the P-384-only server answers with a HelloRetryRequest) complete
		// a handshake with them (certificate, CertificateVerify, both Finished, ALPN) and exchange
		// application data.
		[Fact]
		public async Task ServerStatesHandshake()
		{
			using X509Certificate2 certificate = CreateCertificate();
			var parameters = new TlsParameters { Certificate = WithKey(certificate) };
			parameters.SetApplicationLayerProtocols("x-test");
			var session = new hqsjc();
			var services = new ijnsf { yjjtd = new teaol(null, parameters), xqecj = new Optional<lbkas>(session) };
			var settings = new jlhvt(
				new[] { StandardCipherSuite.TLS_AES_128_GCM_SHA256, StandardCipherSuite.TLS_CHACHA20_POLY1305_SHA256 },
				new[] { NamedGroup.secp384r1 },
				new[] { TlsSignatureSchemeID.RSA_PSS_RSAE_SHA256, TlsSignatureSchemeID.ECDSA_SECP256R1_SHA256 });
			settings.vsosv = TlsProtocolVersion.qwamk;
			settings.bseze = parameters;
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			try
			{
				Task<string> peer = Task.Run(async () =>
				{
					using var tcp = new TcpClient();
					await tcp.ConnectAsync(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
					hqsjc clientSession;
					Client client = Connect(tcp.GetStream(), new Verifier(), out clientSession, null, NamedGroup.x25519);
					client.Send("ping");
					return client.Receive();
				});
				using TcpClient accepted = await listener.AcceptTcpClientAsync();
				var server = new Client(accepted.GetStream(), new nfiqc().screr(2, services, new Logger(typeof(Tls13HandshakeStatesTests))), HandshakeStateId.uwerr);
				server.Handle(new kggoj(settings));
				server.Receive(true);
				Assert.Null(server.Error);
				Assert.Equal("x-test", session.ceozc);
				server.Send("pong:" + server.Receive());
				Assert.Equal("pong:ping", await peer);
			}
			finally
			{
				listener.Stop();
			}
		}
	}
}