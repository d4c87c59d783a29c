using System;
using System.Diagnostics;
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
using TlsCipherSuite = Rebex.Net.TlsCipherSuite;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography.Pkcs;
using Xunit;

namespace Security.Tests
{
	public class Tls12Tests
	{
		private sealed class AcceptAll : ICertificateVerifier
		{
			public TlsCertificateAcceptance Verify(TlsSocket socket, string commonName, CertificateChain certificateChain)
			{
				return TlsCertificateAcceptance.Accept;
			}
		}

		private static readonly Lazy<X509Certificate2> RsaCertificate = new Lazy<X509Certificate2>(() => CreateCertificate(false));

		private static X509Certificate2 CreateCertificate(bool ecdsa)
		{
			using (AsymmetricAlgorithm key = ecdsa ? (AsymmetricAlgorithm)ECDsa.Create(ECCurve.NamedCurves.nistP256) : RSA.Create(2048))
			{
				CertificateRequest request = ecdsa
					? new CertificateRequest("CN=localhost", (ECDsa)key, HashAlgorithmName.SHA256)
					: new CertificateRequest("CN=localhost", (RSA)key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
				using (X509Certificate2 cert = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(30)))
				{
					return X509CertificateLoader.LoadPkcs12(cert.Export(X509ContentType.Pfx), null);
				}
			}
		}

		// the certificate with its private key as the TLS parameters take it
		private static CertificateChain ToChain(X509Certificate2 cert)
		{
			AsymmetricAlgorithm key = (AsymmetricAlgorithm)cert.GetRSAPrivateKey() ?? cert.GetECDsaPrivateKey();
			PrivateKeyInfo info = new PrivateKeyInfo();
			AsnSerializer.iyfpu(info, key.ExportPkcs8PrivateKey());
			CertificateChain chain = new CertificateChain();
			chain.Add(Certificate.tyrcu(cert.RawData, info, false));
			return chain;
		}

		private static TlsParameters ClientParameters(TlsVersion version, TlsCipherSuite suites = TlsCipherSuite.All)
		{
			TlsParameters parameters = new TlsParameters();
			parameters.Version = version;
			parameters.AllowedSuites = suites;
			parameters.CertificateVerifier = new AcceptAll();
			parameters.CommonName = "localhost";
			return parameters;
		}

		// runs the server side on an accepted loopback connection while the client side runs here
		private static void OverLoopback(Action<NetworkStream> server, Action<NetworkStream> client)
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			try
			{
				Task serverTask = Task.Run(() =>
				{
					using (TcpClient accepted = listener.AcceptTcpClient())
						server(accepted.GetStream());
				});
				using (TcpClient tcp = new TcpClient())
				{
					tcp.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
					client(tcp.GetStream());
				}
				Assert.True(serverTask.Wait(20000));
				serverTask.GetAwaiter().GetResult();
			}
			finally
			{
				listener.Stop();
			}
		}

		[Fact]
		public void ServerServesSslStreamClientWithAlpnAndClientCertificate()
		{
			TlsParameters parameters = new TlsParameters();
			parameters.Certificate = ToChain(RsaCertificate.Value);
			parameters.SetApplicationLayerProtocols("h2", "http/1.1");
			parameters.CertificateVerifier = new AcceptAll();
			OverLoopback(
				tcp =>
				{
					using (Tls12Server server = new Tls12Server(tcp, parameters))
					{
						server.RequestClientCertificate = true;
						server.Negotiate();
						Assert.Equal("http/1.1", server.ApplicationProtocol);
						Assert.Equal(RsaCertificate.Value.RawData, server.RemoteCertificateChain.LeafCertificate.GetRawCertData());
						byte[] buffer = new byte[100];
						int n = server.Receive(buffer, 0, buffer.Length);
						server.Send(buffer, 0, n);
					}
				},
				tcp =>
				{
					using (SslStream ssl = new SslStream(tcp, false, (sender, certificate, chain, errors) => true))
					{
						SslClientAuthenticationOptions options = new SslClientAuthenticationOptions();
						options.TargetHost = "localhost";
						options.EnabledSslProtocols = SslProtocols.Tls12;
						options.ApplicationProtocols = new System.Collections.Generic.List<SslApplicationProtocol> { SslApplicationProtocol.Http11 };
						options.ClientCertificates = new X509CertificateCollection { RsaCertificate.Value };
						ssl.AuthenticateAsClient(options);
						Assert.Equal(SslProtocols.Tls12, ssl.SslProtocol);
						ssl.Write(Encoding.ASCII.GetBytes("pong"));
						byte[] buffer = new byte[100];
						Assert.Equal("pong", Encoding.ASCII.GetString(buffer, 0, ssl.Read(buffer, 0, buffer.Length)));
					}
				});
		}

		[Fact]
		public void OwnClientResumesWithOwnServer()
		{
			TlsParameters serverParameters = new TlsParameters();
			serverParameters.AllowedSuites = TlsCipherSuite.All;
			serverParameters.CertificateVerifier = new AcceptAll();
			serverParameters.Certificate = ToChain(RsaCertificate.Value);
			TlsParameters clientParameters = ClientParameters(TlsVersion.TLS12, TlsCipherSuite.RSA_WITH_3DES_EDE_CBC_SHA);
			clientParameters.Certificate = ToChain(EcdsaCertificate.Value);
			TlsSession session = null;
			for (int round = 0; round < 2; round++)
			{
				OverLoopback(
					tcp =>
					{
						using (Tls12Server server = new Tls12Server(tcp, serverParameters))
						{
							server.RequestClientCertificate = round == 0;
							server.Negotiate();
							Assert.Equal(round == 1, server.IsResumed);
							Assert.NotNull(server.RemoteCertificateChain);
							server.Send(new byte[] { 42 }, 0, 1);
						}
					},
					tcp =>
					{
						using (Tls12Client client = new Tls12Client(tcp, clientParameters, null))
						{
							client.Negotiate();
							Assert.Equal(round == 1, client.IsResumed);
							Assert.Equal("RSA_WITH_3DES_EDE_CBC_SHA", client.Cipher.SuiteId.ToString());
							byte[] buffer = new byte[1];
							Assert.Equal(1, client.Receive(buffer, 0, 1));
							session = client.Session;
						}
					});
				clientParameters = ClientParameters(TlsVersion.TLS12, TlsCipherSuite.RSA_WITH_3DES_EDE_CBC_SHA);
				clientParameters.Session = session;
			}
		}

		private static readonly Lazy<X509Certificate2> EcdsaCertificate = new Lazy<X509Certificate2>(() => CreateCertificate(true));

		// openssl s_server -rev on a free loopback port with the certificate and the one suite given
		private static Process StartOpenSslServer(X509Certificate2 cert, string version, string suite, out int port)
		{
			string dir = Path.Combine(Path.GetTempPath(), "tls12-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			AsymmetricAlgorithm key = (AsymmetricAlgorithm)cert.GetRSAPrivateKey() ?? cert.GetECDsaPrivateKey();
			File.WriteAllText(Path.Combine(dir, "cert.pem"), cert.ExportCertificatePem());
			File.WriteAllText(Path.Combine(dir, "key.pem"), key.ExportPkcs8PrivateKeyPem());
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			ProcessStartInfo info = new ProcessStartInfo("openssl");
			foreach (string arg in new[] { "s_server", "-accept", "127.0.0.1:" + port, "-cert", Path.Combine(dir, "cert.pem"), "-key", Path.Combine(dir, "key.pem"), version, "-cipher", suite + ":@SECLEVEL=0", "-rev", "-quiet" })
				info.ArgumentList.Add(arg);
			info.RedirectStandardInput = true;
			info.RedirectStandardOutput = true;
			info.RedirectStandardError = true;
			Process process = Process.Start(info);
			for (int i = 0; i < 100; i++)
			{
				try
				{
					using (TcpClient tcp = new TcpClient())
					{
						tcp.Connect(IPAddress.Loopback, port);
						return process;
					}
				}
				catch (SocketException)
				{
					System.Threading.Thread.Sleep(50);
				}
			}
			return process;
		}

		// TlsClientSocket gets a 369-byte line back reversed from openssl s_server and resumes the session on a second connection;
		// allowing TLS 1.3 too, it reaches the TLS 1.2 server through the fallback (no resumption: the TLS 1.3
		// ClientHello carries its own session id)
		[Theory]
		[InlineData("-tls1_2", "ECDHE-RSA-AES128-GCM-SHA256", false, "ECDHE_RSA_WITH_AES_128_GCM_SHA256", TlsVersion.TLS12 | TlsVersion.TLS13)]
		[InlineData("-tls1_2", "ECDHE-ECDSA-CHACHA20-POLY1305", true, "ECDHE_ECDSA_WITH_CHACHA20_POLY1305_SHA256", TlsVersion.TLS12)]
		[InlineData("-tls1_2", "DHE-RSA-AES256-SHA256", false, "DHE_RSA_WITH_AES_256_CBC_SHA256", TlsVersion.TLS12)]
		[InlineData("-tls1_1", "ECDHE-RSA-AES256-SHA", false, "ECDHE_RSA_WITH_AES_256_CBC_SHA", TlsVersion.TLS11)]
		[InlineData("-tls1", "AES128-SHA", false, "RSA_WITH_AES_128_CBC_SHA", TlsVersion.TLS10)]
		public void ClientSocketEchoesThroughOpenSslAndResumes(string version, string suite, bool ecdsa, string expected, TlsVersion versions)
		{
			int port;
			using (Process server = StartOpenSslServer((ecdsa ? EcdsaCertificate : RsaCertificate).Value, version, suite, out port))
			{
				try
				{
					TlsSession session = null;
					for (int round = 0; round < 2; round++)
					{
						TlsClientSocket socket = new TlsClientSocket();
						socket.Parameters = ClientParameters(versions);
						socket.Parameters.Session = session;
						socket.Connect("127.0.0.1", port);
						socket.Negotiate();
						Assert.Equal(expected, socket.Cipher.SuiteId.ToString());
						Assert.Equal(round == 1 && (versions & TlsVersion.TLS13) == 0, session != null && ReferenceEquals(session, socket.Session));
						byte[] request = Encoding.ASCII.GetBytes(string.Join(",", System.Linq.Enumerable.Range(0, 120)) + "\n");
						socket.Send(request, 0, request.Length);
						byte[] buffer = new byte[1000];
						Array.Reverse(request, 0, request.Length - 1);
						Assert.Equal(request, buffer[..socket.Receive(buffer, 0, buffer.Length)]);
						session = socket.Session;
						socket.Close();
					}
				}
				finally
				{
					server.Kill();
				}
			}
		}

		[Fact]
		public void PrfGivesTheKnownTls12Output()
		{
			byte[] output = TlsPrf.Derive(SignatureHashAlgorithm.SHA256, Convert.FromHexString("9bbe436ba940f017b17652849a71db35"), "test label", Convert.FromHexString("a0ba9f936cda311827a6f796ffd5198c"), 100);
			Assert.Equal("e3f229ba727be17b8d122620557cd453c2aab21d07c3d495329b52d4e61edb5a6b301791e90d35c9c9a46b4e14baf9af0fa022f7077def17abfd3797c0564bab4fbc91666e9def9b97fce34f796789baa48082d122ee42c5a72e5a5110fff70187347b66", Convert.ToHexString(output).ToLowerInvariant());
		}

		[Theory]
		[InlineData(-17)] // the penultimate block's last byte: the padding goes wrong
		[InlineData(5)] // the explicit IV: the first block and so the MAC go wrong
		public void CbcRecordWithBadPaddingOrMacIsRefused(int flip)
		{
			TlsCipher suite = TlsCipher.rfkaq(TlsCipherSuiteId.RSA_WITH_AES_128_CBC_SHA, (int)TlsProtocol.TLS12);
			byte[] key = new byte[16], iv = new byte[16], macKey = new byte[20];
			CbcRecordEncryptor encryptor = new CbcRecordEncryptor(suite, key, iv, macKey);
			byte[] buffer = new byte[200];
			byte[] header = { 23, 3, 3, 0, 40 };
			header.CopyTo(buffer, 0);
			int length = encryptor.yvkkq(buffer, 45);
			byte[] good = (byte[])buffer.Clone();
			Assert.Equal(45, new CbcRecordDecryptor(suite, key, (byte[])iv.Clone(), macKey).yvkkq(good, length));

			buffer[flip < 0 ? length + flip : flip] ^= 1;
			TlsException ex = Assert.Throws<TlsException>(() => new CbcRecordDecryptor(suite, key, (byte[])iv.Clone(), macKey).yvkkq(buffer, length));
			Assert.Equal(TlsAlertDescription.BadRecordMac, ex.Alert.Description);
		}

		// changes the last byte of the first write: the ClientHello's padding, which no key depends on
		private sealed class TamperingStream : Stream
		{
			private readonly Stream inner;
			private bool done;

			public TamperingStream(Stream inner) { this.inner = inner; }
			public override bool CanRead => true;
			public override bool CanSeek => false;
			public override bool CanWrite => true;
			public override long Length => throw new NotSupportedException();
			public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
			public override void Flush() => inner.Flush();
			public override int Read(byte[] buffer, int offset, int count) => inner.Read(buffer, offset, count);
			public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
			public override void SetLength(long value) => throw new NotSupportedException();

			public override void Write(byte[] buffer, int offset, int count)
			{
				if (!done)
					buffer[offset + count - 1] ^= 1;
				done = true;
				inner.Write(buffer, offset, count);
			}
		}

		[Fact]
		public void FinishedWithWrongVerifyDataIsRefused()
		{
			TlsParameters serverParameters = new TlsParameters();
			serverParameters.Certificate = ToChain(RsaCertificate.Value);
			TlsParameters clientParameters = ClientParameters(TlsVersion.TLS12);
			clientParameters.Options = TlsOptions.DisableExtendedMasterSecret;
			OverLoopback(
				tcp =>
				{
					using (Tls12Server server = new Tls12Server(tcp, serverParameters))
					{
						TlsException ex = Assert.Throws<TlsException>(() => server.Negotiate());
						Assert.Equal(TlsAlertDescription.DecryptError, ex.Alert.Description);
					}
				},
				tcp =>
				{
					using (Tls12Client client = new Tls12Client(new TamperingStream(tcp), clientParameters, null))
					{
						Assert.Throws<TlsException>(() => client.Negotiate());
					}
				});
		}

		[Theory]
		[InlineData("-tls1", "ECDHE-RSA-AES128-SHA", false, "ECDHE_RSA_WITH_AES_128_CBC_SHA")]
		[InlineData("-tls1_2", "DHE-RSA-AES128-GCM-SHA256", false, "DHE_RSA_WITH_AES_128_GCM_SHA256")]
		[InlineData("-tls1_2", "ECDHE-ECDSA-AES256-GCM-SHA384", true, "ECDHE_ECDSA_WITH_AES_256_GCM_SHA384")]
		public void ServerServesOpenSslClient(string version, string suite, bool ecdsa, string expected)
		{
			TlsParameters parameters = new TlsParameters();
			parameters.Version = TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12;
			parameters.Certificate = ToChain((ecdsa ? EcdsaCertificate : RsaCertificate).Value);
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			ProcessStartInfo info = new ProcessStartInfo("openssl");
			foreach (string arg in new[] { "s_client", "-connect", "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port, version, "-cipher", suite + ":@SECLEVEL=0", "-quiet", "-ign_eof" })
				info.ArgumentList.Add(arg);
			info.RedirectStandardInput = true;
			info.RedirectStandardOutput = true;
			info.RedirectStandardError = true;
			using (Process client = Process.Start(info))
			using (TcpClient tcp = listener.AcceptTcpClient())
			using (Tls12Server server = new Tls12Server(tcp.GetStream(), parameters))
			{
				listener.Stop();
				client.StandardInput.Write("ping\n");
				client.StandardInput.Close();
				server.Negotiate();
				Assert.Equal(expected, server.Cipher.SuiteId.ToString());
				byte[] buffer = new byte[100];
				int n = server.Receive(buffer, 0, buffer.Length);
				server.Send(buffer, 0, n);
				server.Close();
				tcp.Client.Shutdown(SocketShutdown.Send);
				Assert.Equal("ping", client.StandardOutput.ReadToEnd().Trim());
				client.WaitForExit(10000);
			}
		}

		[Fact]
		public void ClientRefusesServerCertificateTheVerifierRejects()
		{
			TlsParameters parameters = ClientParameters(TlsVersion.TLS12);
			parameters.CertificateVerifier = CertificateVerifier.Default;
			OverLoopback(
				tcp =>
				{
					using (SslStream ssl = new SslStream(tcp))
					{
						Assert.ThrowsAny<Exception>(() => ssl.AuthenticateAsServer(RsaCertificate.Value, false, SslProtocols.Tls12, false));
					}
				},
				tcp =>
				{
					using (Tls12Client client = new Tls12Client(tcp, parameters, null))
					{
						TlsException ex = Assert.Throws<TlsException>(() => client.Negotiate());
						Assert.Equal(TlsAlertDescription.BadCertificate, ex.Alert.Description);
					}
				});
		}

		// TlsServerSocket allowing TLS 1.0-1.3 reads the ClientHello first: a TLS 1.2 client gets the TLS 1.2
		// engine (the ClientHelloReceived handler picks the certificate and the protocol), a TLS 1.3 one the
		// TLS 1.3 engine, which reads the same ClientHello again
		[Theory]
		[InlineData(SslProtocols.Tls12)]
		[InlineData(SslProtocols.Tls13)]
		public void ServerSocketServesSslStreamClient(SslProtocols protocol)
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			try
			{
				Task serverTask = Task.Run(() =>
				{
					using (TlsServerSocket server = new TlsServerSocket(listener.AcceptSocket()))
					{
						server.Parameters.Certificate = ToChain(RsaCertificate.Value);
						server.ClientHelloReceived += (sender, e) =>
						{
							Assert.Equal("localhost", e.ServerName);
							e.SetServerCertificates(ToChain(EcdsaCertificate.Value));
							e.ApplicationProtocol = "http/1.1";
						};
						server.Negotiate();
						Assert.Equal(protocol == SslProtocols.Tls12 ? "ECDHE_ECDSA_WITH_AES_128_GCM_SHA256" : "NULL", server.Cipher.SuiteId.ToString());
						byte[] buffer = new byte[100];
						server.Send(buffer, 0, server.Receive(buffer, 0, buffer.Length));
					}
				});
				using (TcpClient tcp = new TcpClient())
				{
					tcp.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
					using (SslStream ssl = new SslStream(tcp.GetStream(), false, (sender, certificate, chain, errors) => true))
					{
						SslClientAuthenticationOptions options = new SslClientAuthenticationOptions();
						options.TargetHost = "localhost";
						options.EnabledSslProtocols = protocol;
						options.ApplicationProtocols = new System.Collections.Generic.List<SslApplicationProtocol> { SslApplicationProtocol.Http2, SslApplicationProtocol.Http11 };
						ssl.AuthenticateAsClient(options);
						Assert.Equal(protocol, ssl.SslProtocol);
						Assert.Equal(SslApplicationProtocol.Http11, ssl.NegotiatedApplicationProtocol);
						ssl.Write(Encoding.ASCII.GetBytes("hi"));
						byte[] buffer = new byte[100];
						int n = ssl.Read(buffer, 0, buffer.Length);
						serverTask.Wait(20000);
						Assert.Equal("hi", Encoding.ASCII.GetString(buffer, 0, n));
					}
				}
				Assert.True(serverTask.Wait(20000));
				serverTask.GetAwaiter().GetResult();
			}
			finally
			{
				listener.Stop();
			}
		}
	}
}
