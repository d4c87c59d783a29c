using System;
using System.Formats.Asn1;
using System.Linq;
using System.Security.Cryptography;
using pririvia;
using Rebex.Net.Tls13;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
using Xunit;

namespace Security.Tests
{
	// RFC 8448, section 3: a simple 1-RTT handshake with X25519 and TLS_AES_128_GCM_SHA256, seen
	// from the client. The key schedule takes the role of the other end, the server.
	public class Tls13KeyScheduleTests
	{
		private const StandardCipherSuite Suite = StandardCipherSuite.TLS_AES_128_GCM_SHA256;

		private static byte[] Hex(string hex)
		{
			return Convert.FromHexString(hex);
		}

		// The transcript hashes the RFC gives: ClientHello..ServerHello, then ClientHello..server Finished.
		private sealed class RfcTranscript : retps
		{
			public byte[] Hash;

			public void ezudj(ArraySlice<byte> data) { throw new NotSupportedException(); }
			public yamrj yhlkm { get { return new yamrj(SHA256.HashData(new byte[0]), HashingAlgorithmId.SHA256); } }
			public retps ghdbv() { throw new NotSupportedException(); }
			public yamrj oydnr { get { return new yamrj(Hash, HashingAlgorithmId.SHA256); } }
			public HashingAlgorithmId dmcyi { get { return HashingAlgorithmId.SHA256; } }
			public rzpls yzutt { get { return new rzpls(32); } }
			public void Dispose() { }
		}

		[Fact]
		public void KeyScheduleAndRecordLayerGiveRfc8448Values()
		{
			var writer = new AsnWriter(AsnEncodingRules.DER);
			writer.WriteOctetString(Hex("49af42ba7f7994852d713ef2784bcbcaa7911de26adc5642cb634540e7ea5005"));
			var clientKey = new AsymmetricKeyAlgorithm();
			clientKey.ImportKey(new PrivateKeyInfo(new AlgorithmIdentifier(new ObjectIdentifier("1.3.101.110")), writer.Encode(), null, AsymmetricKeyAlgorithmId.ECDH));
			var serverShare = (ArraySlice<byte>)Hex("c9828876112095fe66762bdbf7c672e156d6cc253b833df1dd69b1b04e751f0f");
			var keyShare = new PrivatePublicServerKeyPair(new EcdsaParameterInfo(AsymmetricKeyAlgorithmId.ECDH, clientKey, serverShare), NamedGroup.x25519);

			var transcript = new RfcTranscript { Hash = Hex("860c06edc07858ee8e78f0e7428c58edd6b43f2ca3e6e95f02ed063cf0e1cad8") };
			using (var keySchedule = new qgjyf(new KeyAgreementHelper(), new vgxlw()))
			{
				KeyScheduleResult early = keySchedule.vkyvn(ConnectionEnd.Server, new fpvae(ArraySlice<byte>.Empty), transcript);
				Assert.Equal(Hex("33ad0a1c607ec03b09e6cd9893680ce210adf300aa1f2660e1b22e10f170f92a"), early.gjwzy.fpvfw.fgkfr.ToArray());

				// The handshake secret comes from the X25519 shared secret
				// 8bd4054fb55b9d63fdfbacf9f04b9f0d35e6d63f537563efd46272900f89492d.
				KeyScheduleResult handshake = keySchedule.tjtoq(early, transcript, keyShare, NamedGroup.x25519, Suite);
				Assert.Equal(Hex("1dc826e93606aa6fdc0aadc12f741b01046aa6b99f691ed221a9f0ca043fbeac"), handshake.gjwzy.fpvfw.fgkfr.ToArray());
				Assert.Equal(Hex("b3eddb126e067f35a780b3abf45e2d8f3b1a950738f52e9600746a0e27a55a21"), handshake.gjwzy.suijr.itvzj.ToArray());
				Assert.Equal(Hex("b67b7d690cc16c4e75e54213cb2d37b4e9c912bcded9105d42befd59d391ad38"), handshake.gjwzy.opuvg.woznm.ToArray());

				// The client's Finished under the client handshake key and IV.
				var records = new uflfq(new DefaultRandomGeneratorFactory());
				byte[] finished = Hex("14000020a8ec436d677634ae525ac1fcebe11a039ec17694fac6e98527b642f2edd5ce61");
				Assert.Equal(
					Hex("17030300357" + "5ec4dc238cce60b298044a71e219c56cc77b0517fe9b93c7a4bfc44d87f38f80338ac98fc46deb384bd1caeacab6867d726c40546"),
					records.otsox(finished, ContentType.Handshake, handshake.zkklu, handshake.mnvef).Value.ytpad.ToArray());

				// A record under the server handshake key and IV: its EncryptedExtensions with no extensions.
				byte[] header = Hex("1703030017");
				byte[] sealedRecord = new byte[28];
				header.CopyTo(sealedRecord, 0);
				using (var gcm = new AesGcm(Hex("3fce516009c21727d0f2e4e86ee403bc"), 16))
				{
					gcm.Encrypt(Hex("5d313eb2671276ee13000b30"), Hex("080000020000" + "16"), new Span<byte>(sealedRecord, 5, 7), new Span<byte>(sealedRecord, 12, 16), header);
				}
				var reader = new mbtwu(lcclm.cdvvz);
				Tls13Result<DeserializeRecordResult> read = reader.lkepp(sealedRecord, Optional<njqrw>.None, handshake.gmmob, handshake.mnvef);
				Assert.Equal(ContentType.Handshake, read.Value.ajzmt);
				Assert.Equal(Hex("080000020000"), read.Value.uizqx.ToArray());

				transcript.Hash = Hex("9608102a0f1ccc6db6250b7b7e417b1a000eaada3daae4777a7686c9ff83df13");
				KeyScheduleResult application = keySchedule.mgrmi(handshake, transcript);
				Assert.Equal(Hex("18df06843d13a08bf2a449844c5f8a478001bc4d4c627984d5a41da8d0402919"), application.gjwzy.fpvfw.fgkfr.ToArray());
				Assert.Equal(Hex("9e40646ce79a7f9dc05af8889bce6552875afa0b06df0087f792ebb7c17504a5"), application.gjwzy.suijr.itvzj.ToArray());
				Assert.Equal(Hex("a11af9f05531f856ad47116b45a950328204b4f44bfb6b3a4b4f1f3fcb631643"), application.gjwzy.opuvg.woznm.ToArray());

				// The client's application data (bytes 0 to 49) under the client application key and IV.
				byte[] data = Enumerable.Range(0, 50).Select(i => (byte)i).ToArray();
				Assert.Equal(
					Hex("1703030043a23f7054b62c94d0affafe8228ba55cbefacea42f914aa66bcab3f2b9819a8a5b46b395bd54a9a20441e2b62974e1f5a6292a2977014bd1e3deae63aeebb21694915e4"),
					records.otsox(data, ContentType.ApplicationData, application.zkklu, application.mnvef).Value.ytpad.ToArray());

				// The server's answer, its second record under the server application key and IV (the
				// first is its NewSessionTicket); a copy with one changed byte is refused.
				byte[] serverRecord = Hex("17030300432e937e11ef4ac740e538ad36005fc4a46932fc3225d05f82aa1b36e30efaf97d90e6dffc602dcb501a59a8fcc49c4bf2e5f0a21c0047c2abf332540dd032e167c2955d");
				byte[] changed = (byte[])serverRecord.Clone();
				changed[20] ^= 1;
				application.mnvef.pfsvp();
				Assert.True(reader.lkepp(changed, Optional<njqrw>.None, application.gmmob, application.mnvef).IsError);
				read = reader.lkepp(serverRecord, Optional<njqrw>.None, application.gmmob, application.mnvef);
				Assert.Equal(ContentType.ApplicationData, read.Value.ajzmt);
				Assert.Equal(data, read.Value.uizqx.ToArray());
				Assert.Equal(2UL, application.mnvef.eccag);
			}
		}
	}
}
