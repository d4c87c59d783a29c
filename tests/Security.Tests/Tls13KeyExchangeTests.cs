using System;
using pririvia;
using Rebex.Net.Tls13;
using Rebex.Security.Cryptography;
using Xunit;

namespace Security.Tests
{
	public class Tls13KeyExchangeTests
	{
		// The client's key share goes to the server, whose answer goes back; each side then extracts
		// the handshake secret from its own private key and the other's share.
		[Theory]
		[InlineData((ushort)NamedGroup.secp256r1)]
		[InlineData((ushort)NamedGroup.ffdhe2048)]
		[InlineData((ushort)NamedGroup.X25519MLKEM768)]
		public void ClientAndServerSharesAgree(ushort namedGroup)
		{
			var group = (NamedGroup)namedGroup;
			using (var factory = new DefaultAsymmetricKeyPairFactory())
			{
				hfdbk pairs = factory;
				axgcx helper = new KeyAgreementHelper();
				PrivatePublicServerKeyPair client = pairs.rvjjf(ConnectionEnd.Client, group);
				PrivatePublicServerKeyPair server = pairs.rvjjf(ConnectionEnd.Server, group);
				Assert.True(pairs.cpkdd(ConnectionEnd.Client, group, client.PublicKey));

				PrivatePublicServerKeyPair serverKeys = server.WithOtherPartyPublicKey(client.PublicKey, ConnectionEnd.Client);
				ArraySlice<byte> serverShare = serverKeys.GetSharedSecret(server);
				Assert.True(pairs.cpkdd(ConnectionEnd.Server, group, serverShare));
				PrivatePublicServerKeyPair clientKeys = client.WithOtherPartyPublicKey(serverShare, ConnectionEnd.Server);

				var parameters = new KeyDerivationParameters { KeyDerivationFunction = "HMAC", HashAlgorithm = HashingAlgorithmId.SHA256, HmacKey = new byte[32] };
				ivwhy serverSecret = helper.drtiy(ConnectionEnd.Client, serverKeys).cymic(serverKeys.PublicKey, parameters, out _);
				ivwhy clientSecret = helper.drtiy(ConnectionEnd.Server, clientKeys).cymic(clientKeys.PublicKey, parameters, out _);
				Assert.Equal(32, serverSecret.teufm.Count);
				Assert.Equal(serverSecret.teufm.ToArray(), clientSecret.teufm.ToArray());
			}
		}

		// RFC 8446, section 7.4.2: an X25519 share that gives the all-zero secret is refused.
		[Fact]
		public void X25519ShareGivingZeroSecretIsRefused()
		{
			using (var factory = new DefaultAsymmetricKeyPairFactory())
			{
				PrivatePublicServerKeyPair client = factory.Create(ConnectionEnd.Client, NamedGroup.x25519);
				PrivatePublicServerKeyPair keys = client.WithOtherPartyPublicKey((ArraySlice<byte>)new byte[32], ConnectionEnd.Server);
				var parameters = new KeyDerivationParameters { KeyDerivationFunction = "HMAC", HashAlgorithm = HashingAlgorithmId.SHA256, HmacKey = new byte[32] };
				axgcx helper = new KeyAgreementHelper();
				Assert.Throws<Tls13HandshakeException>(() => helper.drtiy(ConnectionEnd.Server, keys).cymic(keys.PublicKey, parameters, out _));
			}
		}

		[Fact]
		public void HybridShareOfWrongLengthIsRefused()
		{
			using (var factory = new DefaultAsymmetricKeyPairFactory())
			{
				PrivatePublicServerKeyPair client = factory.Create(ConnectionEnd.Client, NamedGroup.X25519MLKEM768);
				var shortShare = (ArraySlice<byte>)new byte[1119];
				Assert.False(factory.IsOtherPartyKeyValid(ConnectionEnd.Server, NamedGroup.X25519MLKEM768, shortShare));
				Assert.Throws<Tls13SemanticException>(() => client.WithOtherPartyPublicKey(shortShare, ConnectionEnd.Server));
			}
		}
	}
}
