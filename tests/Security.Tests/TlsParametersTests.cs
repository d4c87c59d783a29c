using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using HttpLib.Internal;
using pririvia;
using Rebex.Net;
using Xunit;

namespace Security.Tests
{
	public class TlsParametersTests
	{
		private sealed class EchoSession : SocketSession
		{
			private readonly ISocket socket;

			public readonly ManualResetEventSlim Closed = new ManualResetEventSlim();

			public EchoSession(ISocket socket)
			{
				this.socket = socket;
			}

			public override ISocket Socket
			{
				get { return this.socket; }
			}

			public override bool ProcessIncoming()
			{
				byte[] buffer = new byte[64];
				int count = this.socket.Receive(buffer, 0, buffer.Length, SocketFlags.None);
				if (count == 0)
				{
					this.Closed.Set();
					return false;
				}
				this.socket.Send(buffer, 0, count, SocketFlags.None);
				return true;
			}
		}

		[Fact]
		public void SocketMonitorEchoesThroughSocketAdapterAndStopsAtEndOfStream()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			try
			{
				var adapter = new SocketAdapter();
				adapter.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
				using (Socket peer = listener.AcceptSocket())
				{
					peer.ReceiveTimeout = 5000;
					var session = new EchoSession(adapter);
					var monitor = new SocketMonitor(session, "monitor");
					monitor.Start();

					peer.Send(new byte[] { 1, 2, 3 });
					byte[] echoed = new byte[3];
					int read = 0;
					while (read < echoed.Length)
					{
						read += peer.Receive(echoed, read, echoed.Length - read, SocketFlags.None);
					}
					Assert.Equal(new byte[] { 1, 2, 3 }, echoed);

					peer.Shutdown(SocketShutdown.Send);
					Assert.True(session.Closed.Wait(5000));
					monitor.Dispose();
				}
				adapter.Close();
			}
			finally
			{
				listener.Stop();
			}
		}

		[Theory]
		[InlineData(false, TlsVersion.TLS12)]
		[InlineData(true, TlsVersion.SSL30 | TlsVersion.TLS12)]
		public void Ssl30IsUsableOnlyWhenDeprecatedVersionsAreAllowed(bool allowDeprecated, TlsVersion expected)
		{
			var parameters = new TlsParameters { Version = TlsVersion.SSL30 | TlsVersion.TLS12, AllowDeprecatedVersions = allowDeprecated };

			Assert.Equal(expected, parameters.jaokh());
			Assert.Equal(allowDeprecated, parameters.lgcjn(TlsVersion.SSL30));
		}

		[Theory]
		[InlineData(TlsVersion.TLS13, true, true)]
		[InlineData(TlsVersion.TLS12, true, false)]
		[InlineData(TlsVersion.TLS13, false, false)]
		public void Tls13IsNegotiatedOnlyWhenEnabledAndAllowedByVersion(TlsVersion version, bool enabled, bool expected)
		{
			var parameters = new TlsParameters { Version = version };
			parameters.khybu = enabled;

			Assert.Equal(expected, parameters.rqgad());
		}

		[Theory]
		[InlineData(false, TlsCipherSuite.RSA_WITH_AES_128_CBC_SHA)]
		[InlineData(true, TlsCipherSuite.RSA_WITH_AES_128_CBC_SHA | TlsCipherSuite.RSA_EXPORT_WITH_RC4_40_MD5)]
		public void ExportSuitesAreFilteredOutUnlessVulnerableSuitesAreAllowed(bool allowVulnerable, TlsCipherSuite expected)
		{
			var parameters = new TlsParameters
			{
				AllowedSuites = TlsCipherSuite.RSA_WITH_AES_128_CBC_SHA | TlsCipherSuite.RSA_EXPORT_WITH_RC4_40_MD5,
				AllowVulnerableSuites = allowVulnerable,
			};

			Assert.Equal(expected, parameters.jtiun());
		}

		[Fact]
		public void NamedGroupsSchemesAndPskModesRefuseDuplicates()
		{
			var parameters = new TlsParameters();
			parameters.SetSignatureSchemes(TlsSignatureScheme.Rsa_pss_rsae_sha256, TlsSignatureScheme.Ecdsa_secp256r1_sha256);

			Assert.Throws<ArgumentException>(() => parameters.SetNamedGroups(TlsNamedGroup.X25519, TlsNamedGroup.X25519));
			Assert.Throws<ArgumentException>(() => parameters.SetSignatureSchemes(TlsSignatureScheme.Rsa_pkcs1_sha256, TlsSignatureScheme.Rsa_pkcs1_sha256));
			Assert.Throws<ArgumentException>(() => parameters.SetPskKeyExchangeModes(TlsPskKeyExchangeMode.Psk_ke, TlsPskKeyExchangeMode.Psk_ke));
			Assert.Throws<ArgumentException>(() => parameters.SetNamedGroups(TlsNamedGroup.X25519, null));
			Assert.Equal(new[] { TlsSignatureScheme.Rsa_pss_rsae_sha256, TlsSignatureScheme.Ecdsa_secp256r1_sha256 }, parameters.GetSignatureSchemes());
		}

		[Fact]
		public void X25519AndItsHybridAreAvailableAndOfferedByDefault()
		{
			Assert.True(TlsNamedGroup.X25519.IsAvailable);
			Assert.True(TlsNamedGroup.X25519MLKEM768.IsAvailable);
			var parameters = new TlsParameters();
			Assert.Equal(TlsNamedGroup.X25519, parameters.GetNamedGroups().First());

			foreach (NamedCurve curve in new[] { NamedCurve.X25519, NamedCurve.Secp256r1, NamedCurve.Secp384r1, NamedCurve.Secp521r1 })
			{
				Assert.True(parameters.rgjwg(curve, TlsProtocol.TLS12), curve.ToString());
			}
		}

		[Fact]
		public void CloneIsIndependentAndAnInUseCopyRefusesChanges()
		{
			var parameters = new TlsParameters { Version = TlsVersion.TLS12 | TlsVersion.TLS13 };
			parameters.SetApplicationLayerProtocols("h2");
			parameters.SetNamedGroups(TlsNamedGroup.Secp256r1);
			var clone = parameters.Clone();

			parameters.Version = TlsVersion.TLS12;
			parameters.SetApplicationLayerProtocols("http/1.1");
			parameters.SetNamedGroups(TlsNamedGroup.Secp521r1);

			Assert.Equal(TlsVersion.TLS12 | TlsVersion.TLS13, clone.Version);
			Assert.Equal(new[] { "h2" }, clone.GetApplicationLayerProtocols());
			Assert.Equal(new[] { TlsNamedGroup.Secp256r1 }, clone.GetNamedGroups());

			var inUse = parameters.thbhu();
			Assert.Throws<InvalidOperationException>(() => inUse.Version = TlsVersion.TLS13);
			Assert.Throws<InvalidOperationException>(() => inUse.SetNamedGroups(TlsNamedGroup.X25519));
			inUse.Clone().Version = TlsVersion.TLS13;
		}

		[Fact]
		public void SymmetricSuitesRefuseUnsupportedAndDuplicateOnesAndAnEmptySetFailsAtUse()
		{
			var parameters = new TlsParameters();
			Assert.Throws<ArgumentException>(() => parameters.SetSymmetricCipherSuites(new TlsSymmetricCipherSuite("TLS_AES_512_GCM_SHA256")));
			Assert.Throws<ArgumentException>(() => parameters.SetSymmetricCipherSuites(TlsSymmetricCipherSuite.TLS_AES_128_GCM_SHA256, TlsSymmetricCipherSuite.TLS_AES_128_GCM_SHA256));

			parameters.SetSymmetricCipherSuites(TlsSymmetricCipherSuite.TLS_CHACHA20_POLY1305_SHA256);
			Assert.Equal(new ushort[] { 0x1303 }, parameters.hmfeh().aeffa.ToArray());

			parameters.SetSymmetricCipherSuites();
			Assert.Throws<TlsException>(() => parameters.hmfeh());
		}
	}
}
