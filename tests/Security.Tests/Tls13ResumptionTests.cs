using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Rebex.Net;
using Xunit;

namespace Security.Tests
{
	public class Tls13ResumptionTests
	{
		// A second TlsClientSocket given the Session of the first resumes with openssl s_server -tls1_3
		// by PSK: the server sends no certificate, and the page arrives.
		[Fact]
		public void SessionOfFirstConnectionResumesTheSecond()
		{
			string directory = Directory.CreateTempSubdirectory().FullName;
			using RSA key = RSA.Create(2048);
			var request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
			using X509Certificate2 certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1));
			File.WriteAllText(Path.Combine(directory, "cert.pem"), certificate.ExportCertificatePem());
			File.WriteAllText(Path.Combine(directory, "key.pem"), key.ExportPkcs8PrivateKeyPem());
			var free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			var info = new System.Diagnostics.ProcessStartInfo("openssl") { WorkingDirectory = directory, RedirectStandardOutput = true, RedirectStandardError = true };
			foreach (string arg in new[] { "s_server", "-tls1_3", "-www", "-cert", "cert.pem", "-key", "key.pem", "-accept", "127.0.0.1:" + port })
			{
				info.ArgumentList.Add(arg);
			}
			using var server = System.Diagnostics.Process.Start(info);
			try
			{
				for (int i = 0; ; i++)
				{
					try
					{
						using (new TcpClient("127.0.0.1", port))
						{
							break;
						}
					}
					catch (SocketException) when (i < 50)
					{
						System.Threading.Thread.Sleep(100);
					}
				}
				TlsSession session = null;
				for (int connection = 0; connection < 2; connection++)
				{
					var socket = new TlsClientSocket();
					socket.Parameters.Version = TlsVersion.TLS13;
					if (session != null)
					{
						socket.Parameters.Session = session;
					}
					socket.ValidatingCertificate += (s, e) => e.Accept();
					socket.Connect("127.0.0.1", port);
					socket.Negotiate();
					socket.Send(Encoding.ASCII.GetBytes("GET / HTTP/1.0\r\n\r\n"), 0, 18);
					byte[] buffer = new byte[100];
					int n = socket.Receive(buffer, 0, 100);
					Assert.StartsWith("HTTP/1.0 200 ok", Encoding.ASCII.GetString(buffer, 0, n));
					Assert.Equal(connection == 0, socket.RemoteCertificate != null);
					session = socket.Session;
					Assert.NotNull(session);
					socket.Close();
				}
			}
			finally
			{
				server.Kill();
				Directory.Delete(directory, true);
			}
		}
	}
}
