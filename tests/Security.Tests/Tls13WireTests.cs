using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using HttpLib;
using pririvia;
using Rebex.Net;
using Rebex.Net.Tls13;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Xunit;

namespace Security.Tests
{
	public class Tls13WireTests
	{
		// The ClientHello that openssl s_client sends to a listener on loopback, as a handshake
		// message (the record header dropped).
		private static byte[] CaptureClientHello()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			try
			{
				int port = ((IPEndPoint)listener.LocalEndpoint).Port;
				ProcessStartInfo info = new ProcessStartInfo("openssl");
				foreach (string arg in new[] { "s_client", "-tls1_3", "-servername", "example.test", "-alpn", "h2,http/1.1", "-connect", "127.0.0.1:" + port })
				{
					info.ArgumentList.Add(arg);
				}
				info.RedirectStandardInput = true;
				info.RedirectStandardOutput = true;
				info.RedirectStandardError = true;
				using (Process process = Process.Start(info))
				{
					try
					{
						using (TcpClient client = listener.AcceptTcpClient())
						using (NetworkStream stream = client.GetStream())
						{
							stream.ReadTimeout = 10000;
							byte[] header = ReadExactly(stream, 5);
							Assert.Equal(22, header[0]);
							return ReadExactly(stream, header[3] << 8 | header[4]);
						}
					}
					finally
					{
						process.Kill();
						process.WaitForExit();
					}
				}
			}
			finally
			{
				listener.Stop();
			}
		}

		private static byte[] ReadExactly(NetworkStream stream, int count)
		{
			byte[] data = new byte[count];
			stream.ReadExactly(data, 0, count);
			return data;
		}

		private static repnk CreateReader()
		{
			onidu versions = new onidu();
			return new llzyy(new Dictionary<HandshakeType, repnk> { { HandshakeType.ClientHello, new azozo(versions, lcclm.cdvvz) } }, versions, lcclm.cdvvz);
		}

		private static bnhng Read(byte[] message)
		{
			tujim<Tls13HandshakeMessage> result = CreateReader().pnvjz(message);
			Assert.True(result.glner.HasValue);
			Assert.Equal(0, result.cnbvr.Count);
			return Assert.IsType<bnhng>(result.glner.GetValue());
		}

		private static T Get<T>(bnhng hello, ExtensionType type) where T : TlsExtension
		{
			return Assert.IsAssignableFrom<T>(hello.wxrpn(type).GetValue());
		}

		// Sets the 24-bit length of the message header.
		private static byte[] WithLength(byte[] message, int count)
		{
			byte[] result = message.Take(count).ToArray();
			int length = count - 4;
			result[1] = (byte)(length >> 16);
			result[2] = (byte)(length >> 8);
			result[3] = (byte)length;
			return result;
		}

		[Fact]
		public void OpenSslClientHelloIsReadIntoItsExtensionsAndWrittenBackByteForByte()
		{
			byte[] message = CaptureClientHello();
			bnhng hello = Read(message);

			Assert.Equal("example.test", (string)Get<yxgxg>(hello, ExtensionType.ServerName).oaiep[0]);
			Assert.True(Get<xwuwx>(hello, ExtensionType.SupportedVersions).visqd());
			Assert.Contains(NamedGroup.x25519, Get<NamedGroupListClientHelloExtension>(hello, ExtensionType.SupportedGroups).NamedGroups);
			KeyShareEntry share = Get<KeyShareClientHelloExtension>(hello, ExtensionType.KeyShare).ClientShares[0];
			Assert.Equal(NamedGroup.x25519, share.Group);
			Assert.Equal(32, share.KeyExchange.Length);
			Assert.Contains(TlsSignatureSchemeID.RSA_PSS_RSAE_SHA256, Get<jtygs>(hello, ExtensionType.SignatureAlgorithms).ybgyw);
			Assert.Equal(new[] { "h2", "http/1.1" }, Get<ApplicationLayerProtocolNegotiationExtension>(hello, ExtensionType.ApplicationLayerProtocolNegotiation).Protocols.Many);
			Assert.True(Get<cawsf>(hello, ExtensionType.PskKeyExchangeModes).mqpxg());

			// Written back from the values read: the seven extensions are made anew from their
			// fields, the others keep their bytes.
			TlsExtensionCollection extensions = new TlsExtensionCollection();
			foreach (TlsExtension extension in hello.vgore)
			{
				HandshakeType role = HandshakeType.ClientHello;
				TlsExtension copy = extension;
				if (extension is yxgxg sni) copy = new yxgxg(sni.oaiep, role);
				if (extension is xwuwx versions) copy = new xwuwx(versions.wqcqm, role);
				if (extension is NamedGroupListClientHelloExtension groups) copy = new NamedGroupListClientHelloExtension(groups.NamedGroups, role);
				if (extension is KeyShareClientHelloExtension shares) copy = new KeyShareClientHelloExtension(shares.ClientShares, role);
				if (extension is jtygs algorithms) copy = new jtygs(algorithms.ExtensionType, algorithms.ybgyw, role);
				if (extension is ApplicationLayerProtocolNegotiationExtension alpn) copy = new ApplicationLayerProtocolNegotiationExtension(alpn.Protocols, role);
				if (extension is cawsf modes) copy = new cawsf(modes.hibds, role);
				extensions.AddUnique(copy);
			}
			Assert.Equal(7, extensions.vgore.Count(extension => extension.Data.IsNull));
			bnhng written = new bnhng(hello.palwr, hello.jbjal, hello.otemy, hello.vknbe, hello.ewwbk, extensions);
			Assert.Equal(message, written.jqwbb.ToArray());
			Assert.Equal(message, hello.jqwbb.ToArray());

			// A message that has not fully arrived is kept for the next record.
			tujim<Tls13HandshakeMessage> partial = CreateReader().pnvjz(message.Take(100).ToArray());
			Assert.True(partial.glner.IsEmpty);
			Assert.Equal(message.Length - 4, partial.gigkx.GetValue().Length);
			Assert.Equal(96, partial.cnbvr.Count);

			// A message whose fields run past its stated length is refused.
			Assert.Throws<Tls13SyntaxException>(() => CreateReader().pnvjz(WithLength(message, message.Length - 1)));

			// An extension that appears twice is refused.
			int extensionsAt = message.Length - 2 - hello.aiybo();
			Assert.Equal(hello.aiybo(), message[extensionsAt] << 8 | message[extensionsAt + 1]);
			byte[] first = message.Skip(extensionsAt + 2).Take(4 + (message[extensionsAt + 4] << 8 | message[extensionsAt + 5])).ToArray();
			byte[] doubled = message.Concat(first).ToArray();
			int blockLength = hello.aiybo() + first.Length;
			doubled[extensionsAt] = (byte)(blockLength >> 8);
			doubled[extensionsAt + 1] = (byte)blockLength;
			Tls13SemanticException error = Assert.Throws<Tls13SemanticException>(() => CreateReader().pnvjz(WithLength(doubled, doubled.Length)));
			Assert.Contains("only one extension of the same type", error.Message);
		}

		[Fact]
		public void ClientHelloForPskBindersEndsBeforeTheBindersAndKeepsTheWholeLength()
		{
			OfferedPskEntry offered = new OfferedPskEntry(new PskIdentity(new byte[] { 1, 2, 3 }, 7), new PskBinder(new byte[32]));
			pwhdy psk = new pwhdy(offered, HandshakeType.ClientHello);
			TlsExtensionCollection extensions = new TlsExtensionCollection();
			extensions.AddUnique(new xwuwx(new[] { TlsProtocolVersion.Tls13 }, HandshakeType.ClientHello));
			extensions.AddUnique(psk);
			byte[] whole = new bnhng(TlsProtocolVersion.Tls12, new byte[32], new byte[0], new ushort[] { 0x1301 }, new byte[1], extensions).jqwbb.ToArray();
			byte[] truncated = new bnhng(TlsProtocolVersion.Tls12, new byte[32], new byte[0], new ushort[] { 0x1301 }, new byte[1], extensions, psk).jqwbb.ToArray();

			Assert.Equal(2 + 1 + 32, psk.aucuy());
			Assert.Equal(whole.Take(whole.Length - psk.aucuy()), truncated);
			Assert.Equal(whole.Length - 4, truncated[1] << 16 | truncated[2] << 8 | truncated[3]);

			pwhdy read = Get<pwhdy>(Read(whole), ExtensionType.PreSharedKey);
			Assert.Equal(new byte[] { 1, 2, 3 }, read.Offered.Identities[0].Identity.ToArray());
			Assert.Equal(7u, read.Offered.Identities[0].ObfuscatedTicketAge);
		}

		[Fact]
		public void StapledOcspResponseIsReadFromCertificateStatus()
		{
			// CertificateStatus: status_type ocsp, a 24-bit length, and an OCSPResponse with the
			// status tryLater.
			byte[] message = { 22, 0, 0, 9, 1, 0, 0, 5, 0x30, 0x03, 0x0A, 0x01, 0x03 };
			CertificateStatusMessage status = new CertificateStatusMessage(message, 0, message.Length);
			Assert.Equal(kfxpl.TryLater, status.OcspResponse.grwmm);
			Assert.Throws<TlsException>(() => HelloExtensions.ApplyStapledResponse(null, status));

			message[7] = 6;
			Assert.Throws<TlsException>(() => new CertificateStatusMessage(message, 0, message.Length));
		}

		private static byte[] Encode(TlsExtension extension)
		{
			PacketStream writer = new PacketStream();
			extension.Encode(writer);
			Assert.Equal(extension.GetLength(), writer.kmzrg);
			return writer.dexif();
		}

		[Fact]
		public void ServerHelloKeyShareAndVersionAreToldApartFromTheRetryRequestForm()
		{
			byte[] share = new byte[] { 0, 36, 0, 29, 0, 32 }.Concat(Enumerable.Range(1, 32).Select(i => (byte)i)).ToArray();
			KeyShareServerHelloExtension server = Assert.IsType<KeyShareServerHelloExtension>(TlsExtension.Create(ExtensionType.KeyShare, share, HandshakeType.ServerHello));
			Assert.Equal(NamedGroup.x25519, server.ServerShare.Group);
			Assert.Equal(new byte[] { 0, 51 }.Concat(share), Encode(new KeyShareServerHelloExtension(server.ServerShare, HandshakeType.ServerHello)));

			byte[] retry = { 0, 2, 0, 23 };
			KeyShareClientHelloRetryRequestExtension selected = Assert.IsType<KeyShareClientHelloRetryRequestExtension>(TlsExtension.Create(ExtensionType.KeyShare, retry, HandshakeType.ServerHello));
			Assert.Equal(NamedGroup.secp256r1, selected.SelectedGroup);
			Assert.Equal(new byte[] { 0, 51 }.Concat(retry), Encode(new KeyShareClientHelloRetryRequestExtension(NamedGroup.secp256r1, HandshakeType.ServerHello)));

			byte[] version = { 0, 2, 3, 4 };
			xwuwx versions = Assert.IsType<xwuwx>(TlsExtension.Create(ExtensionType.SupportedVersions, version, HandshakeType.ServerHello));
			Assert.True(versions.qmlsx);
			Assert.Equal(TlsProtocolVersion.Tls13, versions.xjras);
			Assert.Equal(new byte[] { 0, 43 }.Concat(version), Encode(new xwuwx(TlsProtocolVersion.Tls13, HandshakeType.ServerHello)));
		}
	}
}
