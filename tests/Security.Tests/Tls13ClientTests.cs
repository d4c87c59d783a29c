using System;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Rebex.Net;
using Xunit;

namespace Security.Tests
{
	// TlsClientSocket against .NET's SslStream as the TLS 1.3 server in this process.
	public class Tls13ClientTests
	{
		private static X509Certificate2 CreateCertificate(string name)
		{
			using (var key = ECDsa.Create(ECCurve.NamedCurves.nistP256))
			{
				var request = new CertificateRequest("CN=" + name, key, HashAlgorithmName.SHA256);
				var names = new SubjectAlternativeNameBuilder();
				names.AddDnsName(name);
				request.CertificateExtensions.Add(names.Build());
				using (var certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1)))
				{
					return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pfx), null);
				}
			}
		}

		// Serves one connection: TLS 1.3 handshake, then answers each of the requests with a page, closes.
		private static Task<string> Serve(TcpListener listener, X509Certificate2 certificate, int requests = 1)
		{
			return Task.Run(async () =>
			{
				using (TcpClient client = await listener.AcceptTcpClientAsync())
				using (var ssl = new SslStream(client.GetStream()))
				{
					await ssl.AuthenticateAsServerAsync(new SslServerAuthenticationOptions
					{
						ServerCertificate = certificate,
						EnabledSslProtocols = SslProtocols.Tls13,
					});
					var seen = new StringBuilder();
					var buffer = new byte[1024];
					for (int i = 0; i < requests; i++)
					{
						int n = await ssl.ReadAsync(buffer, 0, buffer.Length);
						seen.Append(Encoding.ASCII.GetString(buffer, 0, n));
						byte[] page = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 18\r\n\r\n<html>hello</html>");
						await ssl.WriteAsync(page, 0, page.Length);
					}
					await ssl.ShutdownAsync();
					return seen.ToString();
				}
			});
		}

		// A server that reads the ClientHello and closes the connection: the negotiation fails with a TlsException.
		[Fact]
		public void PeerClosingMidHandshakeFailsNegotiation()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			try
			{
				Task server = Task.Run(() =>
				{
					using (Socket client = listener.AcceptSocket())
					{
						client.Receive(new byte[5]);
					}
				});
				var socket = new TlsClientSocket();
				socket.Parameters.Version = TlsVersion.TLS13;
				socket.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
				var error = Assert.ThrowsAny<TlsException>(() => socket.Negotiate());
				Assert.Contains("closed", error.Message);
				socket.Close();
				server.Wait();
			}
			finally
			{
				listener.Stop();
			}
		}

		// The server allows only TLS_AES_256_GCM_SHA384, the client only TLS_AES_128_GCM_SHA256: the
		// server's handshake_failure alert fails the negotiation.
		[Fact]
		public void NoCommonSuiteFailsWithServerAlert()
		{
			using (X509Certificate2 certificate = CreateCertificate("localhost"))
			{
				var listener = new TcpListener(IPAddress.Loopback, 0);
				listener.Start();
				try
				{
					Task server = Task.Run(async () =>
					{
						using (TcpClient client = await listener.AcceptTcpClientAsync())
						using (var ssl = new SslStream(client.GetStream()))
						{
							await Assert.ThrowsAnyAsync<Exception>(() => ssl.AuthenticateAsServerAsync(new SslServerAuthenticationOptions
							{
								ServerCertificate = certificate,
								EnabledSslProtocols = SslProtocols.Tls13,
								CipherSuitesPolicy = new CipherSuitesPolicy(new[] { System.Net.Security.TlsCipherSuite.TLS_AES_256_GCM_SHA384 }),
							}));
						}
					});
					var socket = new TlsClientSocket();
					socket.Parameters.Version = TlsVersion.TLS13;
					socket.Parameters.SetSymmetricCipherSuites(TlsSymmetricCipherSuite.TLS_AES_128_GCM_SHA256);
					socket.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
					var error = Assert.ThrowsAny<TlsException>(() => socket.Negotiate());
					Assert.Contains("alert 40", error.Message);
					socket.Close();
					server.Wait();
				}
				finally
				{
					listener.Stop();
				}
			}
		}

		[Fact]
		public void GetsPageOverTls13()
		{
			using (X509Certificate2 certificate = CreateCertificate("localhost"))
			{
				var listener = new TcpListener(IPAddress.Loopback, 0);
				listener.Start();
				try
				{
					Task<string> server = Serve(listener, certificate);
					var socket = new TlsClientSocket();
					socket.Parameters.Version = TlsVersion.TLS13;
					socket.ValidatingCertificate += (sender, e) => e.Accept();
					socket.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
					socket.Negotiate();
					Assert.Equal("TLS13 ECDHE AES-256 GCM", socket.Cipher.ToString());
					byte[] request = Encoding.ASCII.GetBytes("GET / HTTP/1.0\r\n\r\n");
					socket.Send(request, 0, request.Length);
					var page = new StringBuilder();
					var buffer = new byte[1024];
					int n;
					while ((n = socket.Receive(buffer, 0, buffer.Length)) > 0)
					{
						page.Append(Encoding.ASCII.GetString(buffer, 0, n));
					}
					socket.Close();
					Assert.Equal("GET / HTTP/1.0\r\n\r\n", server.Result);
					Assert.EndsWith("<html>hello</html>", page.ToString());
				}
				finally
				{
					listener.Stop();
				}
			}
		}

		// GET over https: HttpRequestCreator's connection negotiates TLS 1.3 with the SslStream server.
		[Fact]
		public void HttpsGetOverTls13()
		{
			using (X509Certificate2 certificate = CreateCertificate("localhost"))
			{
				var listener = new TcpListener(IPAddress.Loopback, 0);
				listener.Start();
				try
				{
					// two requests, one TLS connection: the second request goes over the first one's session
					Task<string> server = Serve(listener, certificate, 2);
					var creator = new HttpRequestCreator();
					creator.ValidatingCertificate += (sender, e) => e.Accept();
					foreach (string path in new[] { "/page", "/second" })
					{
						var request = creator.Create("https://localhost:" + ((IPEndPoint)listener.LocalEndpoint).Port + path);
						using (var response = (HttpResponse)request.GetResponse())
						using (var reader = new System.IO.StreamReader(response.GetResponseStream()))
						{
							Assert.Equal("TLS13 ECDHE AES-256 GCM", response.Cipher.ToString());
							Assert.Equal("<html>hello</html>", reader.ReadToEnd());
						}
					}
					Assert.Matches("^GET /page HTTP/1.1.*GET /second HTTP/1.1", server.Result.Replace("\r\n", " "));
				}
				finally
				{
					listener.Stop();
				}
			}
		}

		// openssl s_server -tls1_3 -www on a free loopback port with the certificate and the options given
		private static System.Diagnostics.Process StartOpenSsl(X509Certificate2 certificate, string options, out int port)
		{
			string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "tls13-" + Guid.NewGuid().ToString("N"));
			System.IO.Directory.CreateDirectory(dir);
			System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "cert.pem"), certificate.ExportCertificatePem());
			System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "key.pem"), certificate.GetECDsaPrivateKey().ExportPkcs8PrivateKeyPem());
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			var info = new System.Diagnostics.ProcessStartInfo("openssl", "s_server -tls1_3 -www -quiet -accept 127.0.0.1:" + port + " -cert " + dir + "/cert.pem -key " + dir + "/key.pem " + options);
			info.RedirectStandardOutput = info.RedirectStandardError = true;
			var server = System.Diagnostics.Process.Start(info);
			for (int i = 0; i < 100; i++)
			{
				try
				{
					using (var tcp = new TcpClient())
					{
						tcp.Connect(IPAddress.Loopback, port);
						break;
					}
				}
				catch (SocketException)
				{
					System.Threading.Thread.Sleep(50);
				}
			}
			return server;
		}

		// The job against openssl s_server forcing a group, a suite, or ALPN.
		[Theory]
		[InlineData("-groups X25519", "TLS13 ECDHE AES-256 GCM")]
		[InlineData("-groups P-256", "TLS13 ECDHE AES-256 GCM")]
		[InlineData("-ciphersuites TLS_AES_128_GCM_SHA256", "TLS13 ECDHE AES-128 GCM")]
		[InlineData("-ciphersuites TLS_CHACHA20_POLY1305_SHA256", "TLS13 ECDHE Chacha20Poly1305-256 GCM")]
		[InlineData("-ciphersuites TLS_AES_128_CCM_SHA256", "TLS13 ECDHE AES-128 None")]
		[InlineData("-ciphersuites TLS_AES_128_CCM_8_SHA256", "TLS13 ECDHE AES-128 None")]
		[InlineData("-alpn h2,http/1.1", "TLS13 ECDHE AES-256 GCM")]
		public void GetsPageFromOpenSsl(string options, string cipher)
		{
			using (X509Certificate2 certificate = CreateCertificate("localhost"))
			{
				int port;
				using (System.Diagnostics.Process server = StartOpenSsl(certificate, options, out port))
				{
					try
					{
						var socket = new TlsClientSocket();
						socket.Parameters.Version = TlsVersion.TLS13;
						socket.Parameters.SetSymmetricCipherSuites(TlsSymmetricCipherSuite.TLS_AES_256_GCM_SHA384, TlsSymmetricCipherSuite.TLS_AES_128_GCM_SHA256, TlsSymmetricCipherSuite.TLS_CHACHA20_POLY1305_SHA256);
						if (options.Contains("CCM"))
							socket.Parameters.SetSymmetricCipherSuites(new TlsSymmetricCipherSuite(options.Substring("-ciphersuites ".Length)));
						socket.Parameters.SetApplicationLayerProtocols("http/1.1");
						socket.ValidatingCertificate += (sender, e) => e.Accept();
						socket.Connect("127.0.0.1", port);
						socket.Negotiate();
						Assert.Equal(cipher, socket.Cipher.ToString());
						Assert.Equal(options.StartsWith("-alpn") ? "http/1.1" : null, socket.ApplicationProtocol);
						byte[] request = Encoding.ASCII.GetBytes("GET / HTTP/1.0\r\n\r\n");
						socket.Send(request, 0, request.Length);
						var page = new StringBuilder();
						var buffer = new byte[4096];
						int n;
						while ((n = socket.Receive(buffer, 0, buffer.Length)) > 0)
						{
							page.Append(Encoding.ASCII.GetString(buffer, 0, n));
						}
						socket.Close();
						Assert.StartsWith("HTTP/1.0 200 ok", page.ToString());
					}
					finally
					{
						server.Kill();
					}
				}
			}
		}

		// A second https request to the host opens a new connection (openssl's -www page closes it)
		// and resumes the first connection's TLS session: the page says "Reused".
		[Fact]
		public void HttpsResumesSessionOnNextConnection()
		{
			using (X509Certificate2 certificate = CreateCertificate("localhost"))
			{
				int port;
				using (System.Diagnostics.Process server = StartOpenSsl(certificate, "", out port))
				{
					try
					{
						var creator = new HttpRequestCreator();
						creator.ValidatingCertificate += (sender, e) => e.Accept();
						var pages = new string[2];
						for (int i = 0; i < 2; i++)
						{
							using (var response = creator.Create("https://localhost:" + port + "/").GetResponse())
							using (var reader = new System.IO.StreamReader(response.GetResponseStream()))
							{
								pages[i] = reader.ReadToEnd();
							}
						}
						Assert.Contains("New, TLSv1.3", pages[0]);
						Assert.Contains("Reused, TLSv1.3", pages[1]);
					}
					finally
					{
						server.Kill();
					}
				}
			}
		}
	}
}
