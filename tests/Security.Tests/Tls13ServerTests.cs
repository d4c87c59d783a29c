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
using System.Threading;
using System.Threading.Tasks;
using pririvia;
using Rebex.Net;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography.Pkcs;
using Xunit;

namespace Security.Tests
{
	public class Tls13ServerTests
	{
		private sealed class AcceptAll : ICertificateVerifier
		{
			public TlsCertificateAcceptance Verify(TlsSocket socket, string commonName, CertificateChain certificateChain)
			{
				return TlsCertificateAcceptance.Accept;
			}
		}

		// a self-signed certificate with its key, made as a PFX and loaded as the TLS parameters take it
		private static CertificateChain CreateChain(string name, bool ecdsa)
		{
			using (AsymmetricAlgorithm key = ecdsa ? (AsymmetricAlgorithm)ECDsa.Create(ECCurve.NamedCurves.nistP256) : RSA.Create(2048))
			{
				CertificateRequest request = ecdsa
					? new CertificateRequest("CN=" + name, (ECDsa)key, HashAlgorithmName.SHA256)
					: new CertificateRequest("CN=" + name, (RSA)key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
				using (X509Certificate2 created = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(30)))
				using (X509Certificate2 cert = X509CertificateLoader.LoadPkcs12(created.Export(X509ContentType.Pfx), null))
				{
					AsymmetricAlgorithm privateKey = (AsymmetricAlgorithm)cert.GetRSAPrivateKey() ?? cert.GetECDsaPrivateKey();
					PrivateKeyInfo info = new PrivateKeyInfo();
					AsnSerializer.iyfpu(info, privateKey.ExportPkcs8PrivateKey());
					CertificateChain chain = new CertificateChain();
					chain.Add(Certificate.tyrcu(cert.RawData, info, false));
					return chain;
				}
			}
		}

		private static readonly Lazy<CertificateChain> RsaChain = new Lazy<CertificateChain>(() => CreateChain("localhost", false));

		private static TlsParameters ServerParameters()
		{
			TlsParameters parameters = new TlsParameters();
			parameters.Entity = TlsConnectionEnd.Server;
			parameters.Version = TlsVersion.TLS13;
			parameters.Certificate = RsaChain.Value;
			return parameters;
		}

		private static TlsParameters ClientParameters()
		{
			TlsParameters parameters = new TlsParameters();
			parameters.Version = TlsVersion.TLS13;
			parameters.CertificateVerifier = new AcceptAll();
			parameters.CommonName = "localhost";
			return parameters;
		}

		// runs the server socket on an accepted loopback connection while the client runs here; the
		// server socket stays open until the client is done (a refused handshake's alert may still be
		// on its way when Negotiate throws)
		private static void Serve(Action<TlsServerSocket> server, Action<TcpClient> client)
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			using (ManualResetEventSlim clientDone = new ManualResetEventSlim())
			try
			{
				Task serverTask = Task.Run(() =>
				{
					using (TlsServerSocket socket = new TlsServerSocket(listener.AcceptSocket()))
					{
						socket.Timeout = 20000;
						server(socket);
						clientDone.Wait(20000);
					}
				});
				using (TcpClient tcp = new TcpClient())
				{
					tcp.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
					try
					{
						client(tcp);
					}
					finally
					{
						clientDone.Set();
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

		private static void Echo(TlsSocket socket)
		{
			byte[] buffer = new byte[100];
			socket.Send(buffer, 0, socket.Receive(buffer, 0, buffer.Length));
		}

		private static string Exchange(TlsSocket socket, string text)
		{
			byte[] data = Encoding.ASCII.GetBytes(text);
			socket.Send(data, 0, data.Length);
			byte[] buffer = new byte[100];
			return Encoding.ASCII.GetString(buffer, 0, socket.Receive(buffer, 0, buffer.Length));
		}

		private static TlsClientSocket Connect(TcpClient tcp, TlsParameters parameters)
		{
			TlsClientSocket client = new TlsClientSocket(tcp.Client);
			client.Parameters = parameters;
			client.Timeout = 20000;
			client.Negotiate();
			return client;
		}

		[Fact]
		public void ServerSocketEchoesToOwnClientAndSslStream()
		{
			Serve(
				server =>
				{
					server.Parameters = ServerParameters();
					server.Negotiate();
					Assert.Equal(TlsProtocol.TLS13, server.Cipher.Protocol);
					Echo(server);
				},
				tcp =>
				{
					TlsClientSocket client = Connect(tcp, ClientParameters());
					Assert.Equal(TlsProtocol.TLS13, client.Cipher.Protocol);
					Assert.Equal("ping", Exchange(client, "ping"));
				});
			Serve(
				server =>
				{
					server.Parameters = ServerParameters();
					server.Negotiate();
					Echo(server);
				},
				tcp =>
				{
					using (SslStream ssl = new SslStream(tcp.GetStream(), false, (sender, certificate, chain, errors) => true))
					{
						SslClientAuthenticationOptions options = new SslClientAuthenticationOptions();
						options.TargetHost = "localhost";
						options.EnabledSslProtocols = SslProtocols.Tls13;
						ssl.AuthenticateAsClient(options);
						Assert.Equal(SslProtocols.Tls13, ssl.SslProtocol);
						ssl.Write(Encoding.ASCII.GetBytes("hi"));
						byte[] buffer = new byte[100];
						Assert.Equal("hi", Encoding.ASCII.GetString(buffer, 0, ssl.Read(buffer, 0, buffer.Length)));
					}
				});
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			ProcessStartInfo info = new ProcessStartInfo("openssl");
			foreach (string arg in new[] { "s_client", "-connect", "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port, "-tls1_3", "-quiet", "-ign_eof" })
			{
				info.ArgumentList.Add(arg);
			}
			info.RedirectStandardInput = true;
			info.RedirectStandardOutput = true;
			info.RedirectStandardError = true;
			using (Process client = Process.Start(info))
			using (TlsServerSocket server = new TlsServerSocket(listener.AcceptSocket()))
			{
				listener.Stop();
				client.StandardInput.Write("ping\n");
				client.StandardInput.Close();
				server.Parameters = ServerParameters();
				server.Timeout = 20000;
				server.Negotiate();
				Echo(server);
				server.Close();
				Assert.Equal("ping", client.StandardOutput.ReadToEnd().Trim());
				client.WaitForExit(10000);
			}
		}

		// the handler sees the name and the offered protocols and picks a certificate and a protocol
		[Fact]
		public void ClientHelloReceivedPicksCertificateAndProtocol()
		{
			CertificateChain alpha = CreateChain("alpha.test", true);
			CertificateChain beta = CreateChain("beta.test", false);
			Serve(
				server =>
				{
					TlsParameters parameters = ServerParameters();
					parameters.Certificate = alpha;
					server.Parameters = parameters;
					server.ClientHelloReceived += (sender, e) =>
					{
						Assert.Equal(new[] { "h2", "http/1.1" }, e.GetApplicationProtocols());
						e.SetServerCertificates(e.ServerName == "beta.test" ? beta : alpha);
						e.ApplicationProtocol = "http/1.1";
					};
					server.Negotiate();
					Assert.Equal("http/1.1", server.ApplicationProtocol);
					Echo(server);
				},
				tcp =>
				{
					TlsParameters parameters = ClientParameters();
					parameters.CommonName = "beta.test";
					parameters.SetApplicationLayerProtocols("h2", "http/1.1");
					TlsClientSocket client = Connect(tcp, parameters);
					Assert.Equal("http/1.1", client.ApplicationProtocol);
					Assert.Equal("CN=beta.test", client.RemoteCertificate.LeafCertificate.GetSubjectName());
					Assert.Equal("ping", Exchange(client, "ping"));
				});
		}

		// a server without a certificate refuses the handshake with handshake_failure, which the client gets
		[Fact]
		public void ServerWithoutCertificateRefuses()
		{
			Serve(
				server =>
				{
					TlsParameters parameters = ServerParameters();
					parameters.Certificate = null;
					server.Parameters = parameters;
					Assert.ThrowsAny<TlsException>(() => server.Negotiate());
				},
				tcp => Assert.Contains("alert 40", Assert.ThrowsAny<TlsException>(() => Connect(tcp, ClientParameters())).Message));
		}

		// the server asks for a client certificate naming its acceptable authority; the handler sees the
		// client's certificate; a client without one is refused with certificate_required
		[Fact]
		public void ServerAsksForClientCertificate()
		{
			CertificateChain clientChain = CreateChain("client.test", true);
			foreach (bool withCertificate in new[] { true, false })
			{
				Serve(
					server =>
					{
						TlsParameters parameters = ServerParameters();
						parameters.AcceptableAuthorities = new[] { new DistinguishedName(new X500DistinguishedName("CN=client.test").RawData) };
						server.Parameters = parameters;
						string seen = null;
						server.ValidatingCertificate += (sender, e) =>
						{
							if (e.CertificateChain.LeafCertificate != null)
							{
								seen = e.CertificateChain.LeafCertificate.GetSubjectName();
								e.Accept();
							}
						};
						if (!withCertificate)
						{
							Assert.Contains("no certificate", Assert.ThrowsAny<TlsException>(() => server.Negotiate()).Message);
							return;
						}
						server.Negotiate();
						Assert.Equal("CN=client.test", seen);
						Assert.Equal("CN=client.test", server.RemoteCertificate.LeafCertificate.GetSubjectName());
						Echo(server);
					},
					tcp =>
					{
						TlsParameters parameters = ClientParameters();
						parameters.Certificate = withCertificate ? clientChain : null;
						TlsClientSocket client = Connect(tcp, parameters);
						if (withCertificate)
						{
							Assert.Equal("ping", Exchange(client, "ping"));
						}
						else
						{
							Assert.Contains("alert 116", Assert.ThrowsAny<TlsException>(() => Exchange(client, "ping")).Message);
						}
					});
			}
		}

		// runs openssl s_client against one TlsServerSocket connection, which echoes a line; returns what s_client printed (output, then errors)
		private static string ServeOpenSslClient(TlsParameters parameters, string input, params string[] options)
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			ProcessStartInfo info = new ProcessStartInfo("openssl");
			foreach (string arg in new[] { "s_client", "-connect", "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port, "-tls1_3" })
			{
				info.ArgumentList.Add(arg);
			}
			foreach (string option in options)
			{
				info.ArgumentList.Add(option);
			}
			info.RedirectStandardInput = true;
			info.RedirectStandardOutput = true;
			info.RedirectStandardError = true;
			using (Process client = Process.Start(info))
			using (TlsServerSocket server = new TlsServerSocket(listener.AcceptSocket()))
			{
				listener.Stop();
				server.Parameters = parameters;
				server.Timeout = 20000;
				server.Negotiate();
				foreach (string line in input.Split('|'))
				{
					// one line a read: s_client takes a line starting with K as its KeyUpdate command
					client.StandardInput.Write(line + "\n");
					client.StandardInput.Flush();
					Thread.Sleep(200);
				}
				Echo(server);
				server.Close();
				client.StandardInput.Close();
				string output = client.StandardOutput.ReadToEnd() + client.StandardError.ReadToEnd();
				client.WaitForExit(10000);
				return output;
			}
		}

		// openssl s_client keeps the server's ticket and resumes with it by PSK (psk_dhe_ke, then psk_ke alone)
		[Fact]
		public void ServerResumesOpenSslClientByTicket()
		{
			string session = Path.GetTempFileName();
			try
			{
				Assert.Contains("New, TLSv1.3", ServeOpenSslClient(ServerParameters(), "ping", "-sess_out", session));
				Assert.Contains("Reused, TLSv1.3", ServeOpenSslClient(ServerParameters(), "ping", "-sess_in", session));
				TlsParameters pskOnly = ServerParameters();
				pskOnly.SetPskKeyExchangeModes(TlsPskKeyExchangeMode.Psk_ke);
				Assert.Contains("New, TLSv1.3", ServeOpenSslClient(pskOnly, "ping", "-sess_out", session));
				Assert.Contains("Reused, TLSv1.3", ServeOpenSslClient(pskOnly, "ping", "-sess_in", session, "-allow_no_dhe_kex"));
			}
			finally
			{
				File.Delete(session);
			}
		}

		// The session of a first connection resumes the second by PSK against the project's own
		// server: no certificate is sent; a ticket whose key was changed fails the binder check, and
		// the server refuses with decrypt_error.
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public async Task OwnClientResumesWithOwnServer(bool changedKey)
		{
			using var key = RSA.Create(2048);
			var request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
			using var certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1));
			var chain = new CertificateChain();
			chain.Add(Certificate.tyrcu(certificate.RawData, new Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo(key.ExportParameters(true)), false));
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			TlsSession session = null;
			try
			{
				for (int connection = 0; connection < 2; connection++)
				{
					Task<TlsClientSocket> client = Task.Run(() =>
					{
						var socket = new TlsClientSocket();
						socket.Parameters.Version = TlsVersion.TLS13;
						socket.Parameters.Session = session;
						socket.ValidatingCertificate += (s, e) => e.Accept();
						socket.Connect("127.0.0.1", port);
						if (connection == 1 && changedKey)
						{
							Assert.Contains("alert 51", Assert.ThrowsAny<TlsException>(() => socket.Negotiate()).Message);
							return socket;
						}
						socket.Negotiate();
						byte[] b = new byte[1];
						socket.Receive(b, 0, 1);
						return socket;
					});
					var server = new TlsServerSocket(listener.AcceptSocket());
					server.Parameters.Version = TlsVersion.TLS13;
					server.Parameters.Certificate = chain;
					if (connection == 1 && changedKey)
					{
						Assert.ThrowsAny<TlsException>(() => server.Negotiate());
						(await client).Close();
						server.Close();
						return;
					}
					server.Negotiate();
					server.Send(new byte[] { 1 }, 0, 1);
					TlsClientSocket done = await client;
					Assert.Equal(connection == 0, done.RemoteCertificate != null);
					session = done.Session;
					Assert.NotNull(session);
					if (changedKey)
					{
						pririvia.PskSessionTicket ticket = session.PskTicket.GetValue();
						byte[] psk = (byte[])ticket.Psk.Clone();
						psk[0] ^= 1;
						session = new TlsSession(new pririvia.PskSessionTicket(ticket.Ticket, psk, ticket.Suite, ticket.AgeAdd, ticket.Lifetime, ticket.Received));
					}
					done.Close();
					server.Close();
				}
			}
			finally
			{
				listener.Stop();
			}
		}

		// openssl s_client's K command sends a KeyUpdate asking for the server's: the server updates both keys and the echo still arrives
		[Fact]
		public void ServerAnswersKeyUpdate()
		{
			string output = ServeOpenSslClient(ServerParameters(), "K|ping");
			Assert.Contains("KEYUPDATE", output);
			Assert.Contains("ping\n", output);
		}

		// a ClientHello whose groups the server does not allow gets handshake_failure
		[Fact]
		public void ServerRefusesClientWithoutCommonGroup()
		{
			Serve(
				server =>
				{
					TlsParameters parameters = ServerParameters();
					parameters.SetNamedGroups(TlsNamedGroup.Secp384r1);
					server.Parameters = parameters;
					Assert.Contains("No named group in common", Assert.ThrowsAny<TlsException>(() => server.Negotiate()).Message);
				},
				tcp =>
				{
					TlsParameters parameters = ClientParameters();
					parameters.SetNamedGroups(TlsNamedGroup.X25519, TlsNamedGroup.Secp256r1);
					Assert.Contains("alert 40", Assert.ThrowsAny<TlsException>(() => Connect(tcp, parameters)).Message);
				});
		}
	}
}