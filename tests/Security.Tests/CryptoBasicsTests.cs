using System;
using System.Formats.Asn1;
using System.Security.Cryptography;
using System.Text;
using pririvia;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
using Xunit;

namespace Security.Tests
{
	public class CryptoBasicsTests
	{
		[Theory]
		// RFC 8032, section 7.1, tests 1 and 2.
		[InlineData("9d61b19deffd5a60ba844af492ec2cc44449c5697b326919703bac031cae7f60", "d75a980182b10ab7d54bfed3c964073a0ee172f3daa62325af021a68f707511a", "",
			"e5564300c360ac729086e2cc806e828a84877f1eb8e5d974d873e065224901555fb8821590a33bacc61e39701cf9b46bd25bf5f0595bbe24655141438e7a100b")]
		[InlineData("4ccd089b28ff96da9db6c346ec114e0f5b8a319f35aba624da8cf6ed4fb8a6fb", "3d4017c3e843895a92b70aa74d1b7ebc9c982ccf2ec4968cc0cd55f12af4660c", "72",
			"92a009a9f0d4cab8720e820b5f642540a2b27b5416503f8fb3762223ebdb69da085ac1e43e15996e458f3613d0f11d8c387b2eaeb4302aeeb00d291612bb0c00")]
		public void Ed25519MatchesRfc8032(string seed, string publicKey, string message, string signature)
		{
			var parameters = SignatureParameters.Create(SignatureHashAlgorithm.SHA512, AsymmetricKeyAlgorithmId.EdDsa);
			var privateKey = new Ed25519ManagedInternal(Convert.FromHexString(seed), null);
			byte[] data = Convert.FromHexString(message);

			Assert.Equal(Convert.FromHexString(publicKey), privateKey.PublicKey);
			Assert.Equal(Convert.FromHexString(signature), ((ISignerInternal)privateKey).SignHash(data, parameters));

			ISignerInternal verifier = new Ed25519ManagedInternal(null, Convert.FromHexString(publicKey));
			Assert.True(verifier.VerifyHash(data, Convert.FromHexString(signature), parameters));
			Assert.False(verifier.VerifyHash(Concat(data, new byte[] { 1 }), Convert.FromHexString(signature), parameters));
		}

		[Fact]
		public void Ed25519RefusesBadSignaturesAndMismatchedKeys()
		{
			var parameters = SignatureParameters.Create(SignatureHashAlgorithm.SHA512, AsymmetricKeyAlgorithmId.EdDsa);
			ISignerInternal key = (ISignerInternal)Ed25519ManagedInternal.CreateOrNull("ssh-ed25519").CreateKey();
			byte[] data = Encoding.ASCII.GetBytes("message");
			byte[] signature = key.SignHash(data, parameters);
			Assert.True(key.VerifyHash(data, signature, parameters));

			// S at or above the group order is refused, as is a signature of the wrong length.
			byte[] highS = (byte[])signature.Clone();
			highS[63] |= 0xF0;
			Assert.False(key.VerifyHash(data, highS, parameters));
			Assert.False(key.VerifyHash(data, new byte[63], parameters));

			Assert.Throws<CryptographicException>(() => key.SignHash(data, SignatureParameters.Create(SignatureHashAlgorithm.SHA256, AsymmetricKeyAlgorithmId.EdDsa)));

			byte[] otherPublic = new Ed25519ManagedInternal(new byte[32], null).PublicKey;
			byte[] seed = new byte[32];
			seed[0] = 1;
			ISignerInternal mismatched = new Ed25519ManagedInternal(seed, otherPublic);
			// Signing uses only the seed; the supplied public key is checked against it once both are known.
			byte[] mismatchedSignature = mismatched.SignHash(data, parameters);
			Assert.Throws<CryptographicException>(() => mismatched.VerifyHash(data, mismatchedSignature, parameters));
		}

		[Fact]
		public void DeriveBytes2MatchesRfc6070()
		{
			// RFC 6070, test case 5 (PBKDF2-HMAC-SHA1).
			var kdf = new DeriveBytes2("passwordPASSWORDpassword", Encoding.ASCII.GetBytes("saltSALTsaltSALTsaltSALTsaltSALTsalt"), 4096);

			Assert.Equal(Convert.FromHexString("3d2eec4fe41c849b80c8d83662c0e44a8b291a964cf2f07038"), kdf.GetBytes(25));
		}

		[Theory]
		[InlineData(HashingAlgorithmId.SHA256)]
		[InlineData(HashingAlgorithmId.SHA512)]
		public void DeriveBytes2WorksWithAnyHashAndAcrossCalls(HashingAlgorithmId id)
		{
			byte[] password = Encoding.UTF8.GetBytes("Password");
			byte[] salt = Encoding.ASCII.GetBytes("NaCl-and-more-salt");
			var name = id == HashingAlgorithmId.SHA256 ? HashAlgorithmName.SHA256 : HashAlgorithmName.SHA512;
			byte[] expected = Rfc2898DeriveBytes.Pbkdf2(password, salt, 80, name, 150);

			var kdf = new DeriveBytes2(new HashingAlgorithm(id), password, salt, 80);
			byte[] first = kdf.GetBytes(10);
			byte[] rest = kdf.GetBytes(140);

			Assert.Equal(expected, Concat(first, rest));
		}

		[Fact]
		public void DeriveBytes2RefusesShortSalt()
		{
			// RFC 7914's PBKDF2 vectors use the 4-byte salt "salt", below the 8 bytes required here.
			Assert.Throws<ArgumentException>(() => new DeriveBytes2("passwd", Encoding.ASCII.GetBytes("salt"), 1));
		}

		[Fact]
		public void Poly1305MatchesRfc8439()
		{
			// RFC 8439, section 2.5.2.
			byte[] key = Convert.FromHexString("85d6be7857556d337f4452fe42d506a80103808afb0db2fd4abff6af4149f51b");
			byte[] message = Encoding.ASCII.GetBytes("Cryptographic Forum Research Group");
			byte[] expected = Convert.FromHexString("a8061dc1305136c6c22b8baf0c0127a9");

			using (ebkaz mac = ebkaz.vzyia())
			{
				mac.hlyvg(key);
				mac.Process(message, 0, 5);
				mac.Process(message, 5, 20);
				mac.Process(message, 25, message.Length - 25);
				byte[] tag = new byte[16];
				mac.mdxgj(tag);

				Assert.Equal(expected, tag);
				Assert.True(mac.idyyp);
			}

			using (var mac = new Poly1305Managed(key))
			{
				Assert.Equal(expected, mac.ComputeHash(message));
			}
		}

		[Fact]
		public void Poly1305RefusesShortKey()
		{
			Assert.Throws<ArgumentException>(() => new Poly1305Managed(new byte[16]));
		}

		[Fact]
		public void Adler32ChecksumAndRollingWindow()
		{
			using (var adler = new igfcn())
			{
				byte[] data = Encoding.ASCII.GetBytes("Wikipedia");
				Assert.Equal(new byte[] { 0x11, 0xE6, 0x03, 0x98 }, adler.ComputeHash(data));
			}

			byte[] text = Encoding.ASCII.GetBytes("abcdefgh");
			uint window = igfcn.urbpm(1, text, 0, 4);
			uint rolled = igfcn.mzixz(window, 4, text[4], text[0]);
			Assert.Equal(igfcn.urbpm(1, text, 1, 4), rolled);
		}

		[Fact]
		public void SignatureParametersPickPaddingAndCheckHash()
		{
			var rsa = SignatureParameters.Create(SignatureHashAlgorithm.SHA256, AsymmetricKeyAlgorithmId.RSA);
			Assert.Equal(SignaturePadding.Pkcs1, rsa.PaddingScheme);
			Assert.False(rsa.IsNotFipsApproved);

			var ecdsa = SignatureParameters.Create(SignatureHashAlgorithm.SHA384, AsymmetricKeyAlgorithmId.ECDsa);
			Assert.Equal(SignaturePadding.None, ecdsa.PaddingScheme);

			// MD5SHA1 with PKCS#1 skips the hash support check; without padding it must pass it and fails.
			Assert.True(SignatureParameters.Create(SignatureHashAlgorithm.MD5SHA1, AsymmetricKeyAlgorithmId.RSA).IsNotFipsApproved);
			Assert.Throws<CryptographicException>(() => SignatureParameters.Create(SignatureHashAlgorithm.MD5SHA1, AsymmetricKeyAlgorithmId.DSA));
			Assert.Throws<CryptographicException>(() => SignatureParameters.Create(SignatureHashAlgorithm.SHA224, AsymmetricKeyAlgorithmId.ECDsa));
		}

		[Fact]
		public void BigIntegerHelpersParseFormatAndWriteLittleEndian()
		{
			var value = BigIntegerInternal.ParseToBigInteger("27742317777372353535851937790883648493");
			Assert.Equal("27742317777372353535851937790883648493", value.ToFormattedString("d"));
			Assert.Equal("-1024", BigIntegerInternal.Pow(2, 10).Negate().ToFormattedString("D"));
			Assert.Equal("14def9dea2f79cd65812631a5cf5d3ed", value.ToFormattedString("x"));

			byte[] buffer = new byte[6];
			BigIntegerInternal.WriteToArray(0x010203, buffer, 1);
			Assert.Equal(new byte[] { 0, 3, 2, 1, 0, 0 }, buffer);

			Assert.Throws<FormatException>(() => BigIntegerInternal.ParseToBigInteger("12a"));
		}

		[Fact]
		public void DssParametersDecodeDerivesJ()
		{
			var writer = new AsnWriter(AsnEncodingRules.DER);
			using (writer.PushSequence())
			{
				writer.WriteInteger(23);
				writer.WriteInteger(11);
				writer.WriteInteger(200);
			}

			DSAParameters parameters = DssParameters.Decode(writer.Encode());

			Assert.Equal(new byte[] { 23 }, parameters.P);
			Assert.Equal(new byte[] { 11 }, parameters.Q);
			Assert.Equal(new byte[] { 200 }, parameters.G);
			Assert.Equal(new byte[] { 2 }, parameters.J);
		}

		[Fact]
		public void SignatureFormatHelperConvertsOnlyDsaAndEcdsa()
		{
			byte[] raw = new byte[64];
			raw[31] = 5;
			raw[32] = 0x80;
			var ecdsa = new AsymmetricKeyInfo(AsymmetricKeyAlgorithmId.ECDsa, 256);

			byte[] der = CryptoInternals.SignatureFormatHelper.EncodeSignature(ecdsa, raw, SignatureFormat.Pkcs);
			var reader = new AsnReader(der, AsnEncodingRules.DER).ReadSequence();
			Assert.Equal(5, (int)reader.ReadInteger());
			Assert.Equal(33, reader.ReadIntegerBytes().Length);
			Assert.Equal(raw, CryptoInternals.SignatureFormatHelper.DecodeSignature(ecdsa, der, SignatureFormat.Pkcs));

			var dsa = new AsymmetricKeyInfo(AsymmetricKeyAlgorithmId.DSA, 2048);
			Assert.Throws<CryptographicException>(() => CryptoInternals.SignatureFormatHelper.EncodeSignature(dsa, raw, SignatureFormat.Pkcs));

			var rsa = new AsymmetricKeyInfo(AsymmetricKeyAlgorithmId.RSA, 2048);
			Assert.Same(raw, CryptoInternals.SignatureFormatHelper.EncodeSignature(rsa, raw, SignatureFormat.Pkcs));
			var dh = new AsymmetricKeyInfo(AsymmetricKeyAlgorithmId.DiffieHellman, 2048);
			Assert.Same(raw, CryptoInternals.SignatureFormatHelper.EncodeSignature(dh, raw, SignatureFormat.Raw));
			Assert.Throws<CryptographicException>(() => CryptoInternals.SignatureFormatHelper.EncodeSignature(dh, raw, SignatureFormat.Pkcs));
		}

		[Fact]
		public void SshKeyDerivationHashesSecretExchangeHashAndEarlierBlocks()
		{
			// RFC 4253, section 7.2: K1 = HASH(K || H || X || session_id), K2 = HASH(K || H || K1).
			byte[] secret = { 0, 0x80, 1 };
			byte[] mpintSecret = { 0, 0, 0, 3, 0, 0x80, 1 };
			byte[] exchangeHash = SHA256.HashData(new byte[] { 1 });
			byte[] sessionId = SHA256.HashData(new byte[] { 2 });
			byte[] k1 = SHA256.HashData(Concat(mpintSecret, exchangeHash, new byte[] { (byte)'C' }, sessionId));
			byte[] k2 = SHA256.HashData(Concat(mpintSecret, exchangeHash, k1));

			var hasher = new HashingSecretHasher(HashingAlgorithmId.SHA256, secret);
			KeyDeriver deriver = hasher.CreateKeyDeriver(exchangeHash, sessionId);

			Assert.Equal(Concat(k1, k2)[..40], deriver.DeriveKey('C', 40));
			Assert.Equal(k1[..16], deriver.DeriveKey('C', 16));
		}

		[Fact]
		public void OAuth2SaslResponseEncodesUserAndToken()
		{
			string response = SecurityUtil.EncodeOAuth2SaslInitialClientResponse("joe@example.com", "ya29.token");
			Assert.Equal("user=joe@example.com\u0001auth=Bearer ya29.token\u0001\u0001", Encoding.ASCII.GetString(Convert.FromBase64String(response)));

			Assert.Equal("ya29.token", SecurityUtil.EncodeOAuth2SaslInitialClientResponse(null, "ya29.token"));
			Assert.Throws<ArgumentException>(() => SecurityUtil.EncodeOAuth2SaslInitialClientResponse("joe", ""));
		}

		private static byte[] Concat(params byte[][] parts)
		{
			var result = new System.Collections.Generic.List<byte>();
			foreach (byte[] part in parts)
			{
				result.AddRange(part);
			}
			return result.ToArray();
		}
	}
}
