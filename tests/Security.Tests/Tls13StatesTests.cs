using System;
using pririvia;
using Rebex.Net.Tls13;
using Rebex.Net.Tls13.CryptoServices.KeySchedule;
using Xunit;

namespace Security.Tests
{
	public class Tls13StatesTests
	{
		private const StandardCipherSuite Suite = StandardCipherSuite.TLS_AES_128_GCM_SHA256;

		// The client's state that waits for the server's Finished, with handshake keys from an
		// X25519 exchange over a transcript of one message.
		private static gqvsh WaitForFinished(out rwcgu channel)
		{
			var services = new ijnsf();
			services.xqecj = new Optional<lbkas>(new hqsjc());
			var factory = new nfiqc();
			var start = (gqvsh)factory.xesto(1, services, new Logger(typeof(Tls13StatesTests)));
			channel = start.Channel;
			channel.StartTranscript(Suite, false);
			channel.Add(new Tls13FinishedMessage(new byte[32]));
			retps transcript = channel.Transcript.GetValue();
			PrivatePublicServerKeyPair client = channel.KeyPairs.Create(ConnectionEnd.Client, NamedGroup.x25519);
			PrivatePublicServerKeyPair server = channel.KeyPairs.Create(ConnectionEnd.Server, NamedGroup.x25519);
			ArraySlice<byte> serverShare = server.WithOtherPartyPublicKey(client.PublicKey, ConnectionEnd.Client).GetSharedSecret(server);
			KeyScheduleResult early = channel.KeySchedule.vkyvn(ConnectionEnd.Server, new fpvae(ArraySlice<byte>.Empty), transcript);
			channel.HandshakeKeys = channel.KeySchedule.tjtoq(early, transcript, client.WithOtherPartyPublicKey(serverShare, ConnectionEnd.Server), NamedGroup.x25519, Suite);
			return (gqvsh)factory.iobgr(start, HandshakeStateId.fdkwt, services);
		}

		// The server's Finished is checked against the HMAC of the transcript under the server's
		// finished key: a good one gets the client's Finished and the application keys, a changed
		// one decrypt_error.
		[Fact]
		public void ServerFinishedIsVerified()
		{
			rwcgu channel;
			gqvsh state = WaitForFinished(out channel);
			byte[] good = channel.VerifyData(channel.HandshakeKeys.gjwzy.opuvg);
			byte[] bad = (byte[])good.Clone();
			bad[0] ^= 1;

			Tls13Result<HandshakeTransition> refused = new Tls13FinishedMessage(bad).jajxd(state);
			Assert.True(refused.IsError);
			Assert.Equal(Tls13AlertDescription.DecryptError, refused.Error.pmgrk.GetValue().dmuvu);

			Tls13Result<HandshakeTransition> accepted = new Tls13FinishedMessage(good).jajxd(state);
			Assert.Equal(HandshakeStateId.opdko, accepted.Value.iflct);
			Assert.IsType<Tls13FinishedMessage>(accepted.Value.pcggc[0].ngwki);
			Assert.Equal(KeyScheduleType.Application, accepted.Value.jrbre.GetValue().krmps);
		}

		// A state refuses a message it does not expect with unexpected_message.
		[Fact]
		public void UnexpectedMessageIsRefused()
		{
			var factory = new nfiqc();
			HandshakeState start = factory.xesto(1, new ijnsf(), new Logger(typeof(Tls13StatesTests)));
			Tls13Result<HandshakeTransition> result = new Tls13FinishedMessage(new byte[32]).jajxd(start);
			Assert.True(result.IsError);
			Assert.Equal(Tls13AlertDescription.UnexpectedMessage, result.Error.pmgrk.GetValue().dmuvu);
		}
	}
}
