using System;
using System.Formats.Asn1;
using System.Security.Cryptography;
using System.Text;
using pririvia;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
using Xunit;

namespace Security.Tests
{
	public class AsymmetricKeyTests
	{
		private const string P256 = "1.2.840.10045.3.1.7";

		[Theory]
		[InlineData(P256)]
		[InlineData("1.3.132.0.35")]
		[InlineData("1.3.36.3.3.2.8.1.1.7")]
		[InlineData("1.3.101.110")]
		public void EcdhAgreementGivesOneSecretOnBothSides(string curveOid)
		{
			using (var alice = new AsymmetricKeyAlgorithm())
			using (var bob = new AsymmetricKeyAlgorithm())
			{
				alice.GenerateKey(AsymmetricKeyAlgorithmId.ECDH, curveOid);
				bob.GenerateKey(AsymmetricKeyAlgorithmId.ECDH, curveOid);

				Assert.True(AsymmetricKeyAlgorithm.IsSupported(AsymmetricKeyAlgorithmId.ECDH, curveOid, 0));
				Assert.Equal(AsymmetricKeyAlgorithmId.ECDH, alice.Algorithm);
				byte[] secret = alice.dilvg(bob.ExportSubjectPublicKey());
				Assert.Equal(secret, bob.dilvg(alice.ExportSubjectPublicKey()));
				Assert.NotEqual(new byte[secret.Length], secret);
			}
		}

		[Fact]
		public void X25519MatchesRfc7748()
		{
			// RFC 7748, section 6.1.
			byte[] privateKey = Convert.FromHexString("77076d0a7318a57d3c16c17251b26645df4c2f87ebc0992ab177fba51db92c2a");
			var writer = new AsnWriter(AsnEncodingRules.DER);
			writer.WriteOctetString(privateKey);
			var keyInfo = new PrivateKeyInfo(new AlgorithmIdentifier(new ObjectIdentifier("1.3.101.110")), writer.Encode(), null, AsymmetricKeyAlgorithmId.ECDH);

			using (var alice = new AsymmetricKeyAlgorithm())
			{
				alice.ImportKey(keyInfo);
				Assert.Equal(Convert.FromHexString("8520f0098930a754748b7ddcb43ef75a0dbf3a0d26381af4eba4a98eaa9b4e6a"), alice.ExportSubjectPublicKey());
				byte[] secret = alice.dilvg(Convert.FromHexString("de9edb7d7b7dc1b4d35b61c2ece435373f8343c85b78674dadfc7e146f882b4f"));
				Assert.Equal(Convert.FromHexString("4a5d9d5ba4ce2de1728e3bf480350f25e07e21c947d19e3376f09b3c1e161742"), secret);
				Assert.Throws<CryptographicException>(() => alice.dilvg(new byte[31]));
			}
		}

		[Theory]
		[InlineData(AsymmetricKeyAlgorithmId.RSA, null, 2048)]
		[InlineData(AsymmetricKeyAlgorithmId.ECDsa, P256, 0)]
		[InlineData(AsymmetricKeyAlgorithmId.ECDsa, "1.3.36.3.3.2.8.1.1.11", 0)]
		[InlineData(AsymmetricKeyAlgorithmId.EdDsa, "1.3.101.112", 0)]
		public void SignatureVerifiesAndChangedMessageDoesNot(AsymmetricKeyAlgorithmId algorithm, string curveOid, int keySize)
		{
			var parameters = SignatureParameters.Create((algorithm == AsymmetricKeyAlgorithmId.EdDsa) ? SignatureHashAlgorithm.SHA512 : SignatureHashAlgorithm.SHA256, algorithm);
			byte[] message = Encoding.ASCII.GetBytes("signed message");
			using (var key = new AsymmetricKeyAlgorithm())
			using (var verifier = new AsymmetricKeyAlgorithm())
			{
				key.ferki(algorithm, curveOid, keySize);
				byte[] signature = key.SignMessage(message, parameters);

				verifier.ImportKey(key.GetPublicKey());
				Assert.True(verifier.PublicOnly);
				Assert.True(verifier.VerifyMessage(message, signature, parameters));
				message[0] ^= 1;
				Assert.False(verifier.VerifyMessage(message, signature, parameters));
				Assert.Throws<CryptographicException>(() => verifier.SignMessage(message, parameters));
			}
		}

		[Fact]
		public void LegacyRsaProviderInteroperatesWithPlatformRsa()
		{
			byte[] message = Encoding.ASCII.GetBytes("signed message");
			var sha256 = new SignatureParameters(SignatureHashAlgorithm.SHA256, SignatureHashAlgorithm.SHA256, SignaturePadding.Pkcs1, 0);
			var md5sha1 = new SignatureParameters(SignatureHashAlgorithm.MD5SHA1, SignatureHashAlgorithm.MD5SHA1, SignaturePadding.Pkcs1, 0);
			IAsymmetricKeyInternal key = imujt.euszw("rsa-2048").CreateKey();
			using (RSA platform = RSA.Create())
			{
				platform.ImportSubjectPublicKeyInfo(((IKeyInfoProviderInternal)key).GetPublicKeyInfo().Encode(), out _);

				byte[] hash = SHA256.HashData(message);
				byte[] signature = ((ISignerInternal)key).SignHash(hash, sha256);
				Assert.True(platform.VerifyHash(hash, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));

				// The platform refuses MD5+SHA-1 without a DigestInfo; the legacy provider signs it.
				byte[] both = new byte[36];
				MD5.HashData(message).CopyTo(both, 0);
				SHA1.HashData(message).CopyTo(both, 16);
				signature = ((ISignerInternal)key).SignHash(both, md5sha1);
				Assert.True(((ISignerInternal)key).VerifyHash(both, signature, md5sha1));
				both[0] ^= 1;
				Assert.False(((ISignerInternal)key).VerifyHash(both, signature, md5sha1));

				var pkcs1 = new ucuop(EncryptionPaddingScheme.Pkcs1, HashingAlgorithmId.SHA1, HashingAlgorithmId.SHA1, null);
				Assert.Equal(message, ((yjhbj)key).Decrypt(platform.Encrypt(message, RSAEncryptionPadding.Pkcs1), pkcs1));
			}
		}

		[Fact]
		public void FfdheAgreementAgreesAndRefusesBadPublicValues()
		{
			var group = new DiffieHellmanParameters { P = hpchp.flvzy, G = hpchp.zpfif };
			using (var alice = new AsymmetricKeyAlgorithm())
			using (var bob = new AsymmetricKeyAlgorithm())
			{
				alice.ImportKey(group);
				bob.ImportKey(group);

				Assert.Equal(2048, alice.KeySize);
				Assert.True(AsymmetricKeyAlgorithm.IsSupported(AsymmetricKeyAlgorithmId.DiffieHellman, null, 2048));
				Assert.Equal(alice.dilvg(bob.ExportSubjectPublicKey()), bob.dilvg(alice.ExportSubjectPublicKey()));
				Assert.Throws<CryptographicException>(() => alice.dilvg(new byte[] { 1 }));
				byte[] pMinusOne = hpchp.flvzy;
				pMinusOne[pMinusOne.Length - 1]--;
				Assert.Throws<CryptographicException>(() => alice.dilvg(pMinusOne));
			}
		}

		[Theory]
		[InlineData("2.16.840.1.101.3.4.4.2")]
		[InlineData("2.16.840.1.101.3.4.4.3")]
		public void MlKemEncapsulationAndDecapsulationAgree(string oid)
		{
			using (gceld receiver = ydzqe.npkws(oid))
			{
				byte[] publicKey = receiver.GeneratePublicKey();
				Assert.Equal(ydzqe.qqqlc(oid), publicKey.Length);
				using (gceld sender = ydzqe.bnscl(oid, publicKey))
				{
					sender.ylgcd(out byte[] ciphertext, out byte[] secret);
					Assert.Equal(secret, receiver.qoizv(ciphertext));
					Assert.Throws<CryptographicException>(() => receiver.qoizv(new byte[ciphertext.Length - 1]));
				}
			}
		}

		[Theory]
		[InlineData("TRUNCATE")]
		[InlineData("HASH")]
		[InlineData("HMAC")]
		[InlineData("TLS_PRF")]
		public void KeyDerivationMatchesPlatform(string function)
		{
			byte[] prepend = Encoding.ASCII.GetBytes("prepend");
			byte[] append = Encoding.ASCII.GetBytes("append");
			byte[] hmacKey = Encoding.ASCII.GetBytes("hmac key");
			byte[] label = Encoding.ASCII.GetBytes("master secret");
			byte[] seed = Encoding.ASCII.GetBytes("client random, 32 bytes long....server random, 32 bytes long....");
			var parameters = new KeyDerivationParameters
			{
				KeyDerivationFunction = function,
				HashAlgorithm = HashingAlgorithmId.SHA384,
				SecretPrepend = prepend,
				SecretAppend = append,
				HmacKey = hmacKey,
				txzip = label,
				wodui = seed,
			};

			using (var peer = ECDiffieHellman.Create(ECCurve.NamedCurves.nistP256))
			using (var key = new AsymmetricKeyAlgorithm())
			{
				key.GenerateKey(AsymmetricKeyAlgorithmId.ECDH, P256);
				ECParameters own = peer.ExportParameters(false);
				own.Q = new ECPoint { X = key.ExportSubjectPublicKey()[1..33], Y = key.ExportSubjectPublicKey()[33..] };
				byte[] expected;
				using (var ownPublic = ECDiffieHellman.Create(own))
				using (ECDiffieHellmanPublicKey ownKey = ownPublic.PublicKey)
				{
					switch (function)
					{
					case "TRUNCATE":
						expected = peer.DeriveRawSecretAgreement(ownKey);
						break;
					case "HASH":
						expected = peer.DeriveKeyFromHash(ownKey, HashAlgorithmName.SHA384, prepend, append);
						break;
					case "HMAC":
						expected = peer.DeriveKeyFromHmac(ownKey, HashAlgorithmName.SHA384, hmacKey, prepend, append);
						break;
					default:
						expected = peer.DeriveKeyTls(ownKey, label, seed);
						break;
					}
				}

				ECParameters other = peer.ExportParameters(false);
				byte[] peerPoint = new byte[65];
				peerPoint[0] = 4;
				other.Q.X.CopyTo(peerPoint, 1);
				other.Q.Y.CopyTo(peerPoint, 33);
				using (KeyMaterialDeriver deriver = key.GetKeyMaterialDeriver(peerPoint))
				{
					Assert.Equal(expected, deriver.DeriveKeyMaterial(parameters));
				}
				// The same functions over a secret held as bytes, as X25519 and FFDHE use them.
				using (KeyMaterialDeriver deriver = new RawSecretKeyMaterialDeriver(key.dilvg(peerPoint)))
				{
					Assert.Equal(expected, deriver.DeriveKeyMaterial(parameters));
				}
			}
		}
	}
}
