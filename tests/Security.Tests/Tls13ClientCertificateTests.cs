using System;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Rebex.Net;
using Xunit;

namespace Security.Tests
{
	// The server certificate of a TLS 1.3 negotiation goes through ValidatingCertificate and the
	// verifier of TlsClientSocket's parameters.
	public class Tls13ClientCertificateTests
	{
		// A self-signed certificate that the handler does not accept is refused with a TlsException.
		[Fact]
		public async Task SelfSignedCertificateNeedsTheHandler()
		{
			X509Certificate2 certificate;
			using (RSA key = RSA.Create(2048))
			{
				var request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
				using (X509Certificate2 created = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1)))
				{
					certificate = X509CertificateLoader.LoadPkcs12(created.Export(X509ContentType.Pfx), null);
				}
			}
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			try
			{
				Task server = Task.Run(async () =>
				{
					using (TcpClient client = await listener.AcceptTcpClientAsync())
					using (var ssl = new SslStream(client.GetStream()))
					{
						await ssl.AuthenticateAsServerAsync(new SslServerAuthenticationOptions { ServerCertificate = certificate, EnabledSslProtocols = SslProtocols.Tls13 });
					}
				});
				var socket = new TlsClientSocket();
				socket.Parameters.Version = TlsVersion.TLS13;
				string seen = null;
				socket.ValidatingCertificate += (sender, e) => seen = e.CertificateChain.LeafCertificate.GetSubjectName();
				socket.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
				TlsException error = Assert.ThrowsAny<TlsException>(() => socket.Negotiate());
				Assert.Contains("UnknownAuthority", error.ToString());
				Assert.Equal("CN=localhost", seen);
				socket.Close();
				try
				{
					await server;
				}
				catch (Exception)
				{
				}
			}
			finally
			{
				listener.Stop();
				certificate.Dispose();
			}
		}
	}
}
