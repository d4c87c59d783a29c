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
			mcnos.iyfpu(info, key.ExportPkcs8PrivateKey());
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

		private static string Exchange(Tls12Channel channel, string text)
		{
			byte[] data = Encoding.ASCII.GetBytes(text);
			channel.Send(data, 0, data.Length);
			byte[] buffer = new byte[100];
			int n = channel.Receive(buffer, 0, buffer.Length);
			return Encoding.ASCII.GetString(buffer, 0, n);
		}

		private static void EchoOnce(Stream stream)
		{
			byte[] buffer = new byte[100];
			int n = stream.Read(buffer, 0, buffer.Length);
			stream.Write(buffer, 0, n);
			stream.Flush();
		}

		[Fact]
		public void ClientTalksToSslStreamServer()
		{
			OverLoopback(
				tcp =>
				{
					using (SslStream ssl = new SslStream(tcp))
					{
						SslServerAuthenticationOptions options = new SslServerAuthenticationOptions();
						options.ServerCertificate = RsaCertificate.Value;
						options.EnabledSslProtocols = SslProtocols.Tls12;
						options.CipherSuitesPolicy = new CipherSuitesPolicy(new[] { System.Net.Security.TlsCipherSuite.TLS_ECDHE_RSA_WITH_AES_128_GCM_SHA256 });
						ssl.AuthenticateAsServer(options);
						EchoOnce(ssl);
					}
				},
				tcp =>
				{
					using (Tls12Client client = new Tls12Client(tcp, ClientParameters(TlsVersion.TLS12), null))
					{
						client.Negotiate();
						Assert.Equal("ECDHE_RSA_WITH_AES_128_GCM_SHA256", client.Cipher.ToString());
						Assert.Equal(TlsProtocol.TLS12, client.Cipher.Protocol);
						Assert.Equal("ping", Exchange(client, "ping"));
					}
				});
		}
	}
}
