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
using Rebex.Security.Certificates;
using Xunit;

namespace Security.Tests
{
	public class Tls13ServerTests
	{
		// TlsServerSocket negotiates TLS 1.3 over the server's handshake states with .NET's SslStream
		// and with the project's TlsClientSocket as the client, then echoes what arrives; without a
		// certificate it refuses the handshake with handshake_failure.
		[Theory]
		[InlineData(true, true)]
		[InlineData(false, true)]
		[InlineData(true, false)]
		public async Task ServerNegotiatesTls13(bool ownClient, bool withCertificate)
		{
			using var key = RSA.Create(2048);
			var request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
			using var certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1));
			var chain = new CertificateChain();
			chain.Add(Certificate.tyrcu(certificate.RawData, new Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo(key.ExportParameters(true)), false));
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			Task<string> client = Task.Run(async () =>
			{
				if (ownClient)
				{
					var socket = new TlsClientSocket();
					socket.Parameters.Version = TlsVersion.TLS13;
					socket.ValidatingCertificate += (s, e) => e.Accept();
					socket.Connect("127.0.0.1", port);
					if (!withCertificate)
					{
						TlsException refused = Assert.ThrowsAny<TlsException>(() => socket.Negotiate());
						socket.Close();
						return refused.Message;
					}
					socket.Negotiate();
					socket.Send(Encoding.ASCII.GetBytes("ping"), 0, 4);
					byte[] b = new byte[4];
					int n = socket.Receive(b, 0, 4);
					socket.Close();
					return Encoding.ASCII.GetString(b, 0, n);
				}
				using var tcp = new TcpClient();
				await tcp.ConnectAsync(IPAddress.Loopback, port);
				using var ssl = new SslStream(tcp.GetStream());
				await ssl.AuthenticateAsClientAsync(new SslClientAuthenticationOptions { TargetHost = "localhost", EnabledSslProtocols = SslProtocols.Tls13, RemoteCertificateValidationCallback = (a, b, c, d) => true });
				await ssl.WriteAsync(Encoding.ASCII.GetBytes("ping"));
				byte[] buffer = new byte[4];
				await ssl.ReadExactlyAsync(buffer, 0, 4);
				return Encoding.ASCII.GetString(buffer);
			});
			Socket accepted = listener.AcceptSocket();
			var server = new TlsServerSocket(accepted);
			server.Parameters.Version = TlsVersion.TLS13;
			if (!withCertificate)
			{
				Assert.ThrowsAny<TlsException>(() => server.Negotiate());
				Assert.Contains("alert 40", await client);
				server.Close();
				listener.Stop();
				return;
			}
			server.Parameters.Certificate = chain;
			server.Negotiate();
			byte[] received = new byte[4];
			int count = server.Receive(received, 0, 4);
			server.Send(Encoding.ASCII.GetBytes("pong"), 0, 4);
			Assert.Equal("pong", await client);
			Assert.Equal("ping", Encoding.ASCII.GetString(received, 0, count));
			server.Close();
			listener.Stop();
		}
	}
}
