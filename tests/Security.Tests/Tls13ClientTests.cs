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
		private sealed class DebugWriter : Rebex.LogWriterBase
		{
			public DebugWriter() { this.Level = Rebex.LogLevel.Verbose; }
			protected override void WriteMessage(string message) { System.IO.File.AppendAllText("/tmp/tlsdebug.log", message + "\n"); }
		}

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
	}
}
