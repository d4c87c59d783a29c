using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using pririvia;
using Rebex.Net.Tls13;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography.Pkcs;
using Xunit;

namespace Security.Tests
{
	public class Tls13HandshakeHelperTests
	{
		// an Ed25519 certificate and its PKCS#8 key, made by openssl req -x509 -newkey ed25519
		private const string Ed25519Certificate = "MIIBMDCB46ADAgECAhRRErLUCYSaahzjQ/VyXJT3NdhaCDAFBgMrZXAwDTELMAkGA1UEAwwCZWQwIBcNMjYxMjE4MTk0NjE5WhgPMjEyNjExMjQxOTQ2MTlaMA0xCzAJBgNVBAMMAmVkMCowBQYDK2VwAyEAeRoPezq8YbyNg7p22eC74JYuNelJx3cwkRdR13il+pmjUzBRMB0GA1UdDgQWBBRM2XXW0+HjHDnHQiyqBs/CgDZzADAfBgNVHSMEGDAWgBRM2XXW0+HjHDnHQiyqBs/CgDZzADAPBgNVHRMBAf8EBTADAQH/MAUGAytlcANBAFldYjaCZX2qgoSEb2tsrp+daAbRrVsplTU6lOeuPvxKyTIGOlUM3IzCAGaTpUQvKjuTcYdstmpaLtQAWYp4gQQ=";

		private const string Ed25519Key = "MC4CAQAwBQYDK2VwBCIEINsqXqd2uNKa8K7bGwvxpWjOoU41Vd4ksrGYvUa4gZiH";

		// CertificateVerify (RFC 8446, 4.4.3): the server signs 64 spaces, its context string, a zero
		// byte and the transcript hash; the client verifies that, and the client's string does not pass.
		[Theory]
		[InlineData("ecdsa", (int)TlsSignatureSchemeID.ECDSA_SECP256R1_SHA256)]
		[InlineData("rsa", (int)TlsSignatureSchemeID.RSA_PSS_RSAE_SHA256)]
		[InlineData("ed25519", (int)TlsSignatureSchemeID.ED25519)]
		public void ServerCertificateVerifyIsSignedAndVerifiedWithTheServerContext(string keyType, int scheme)
		{
			var expected = (TlsSignatureSchemeID)scheme;
			byte[] raw, pkcs8;
			AsymmetricAlgorithm key = null;
			if (keyType == "ed25519")
			{
				raw = Convert.FromBase64String(Ed25519Certificate);
				pkcs8 = Convert.FromBase64String(Ed25519Key);
			}
			else
			{
				key = keyType == "rsa" ? RSA.Create(2048) : ECDsa.Create(ECCurve.NamedCurves.nistP256);
				var request = key is RSA rsa
					? new CertificateRequest("CN=test", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
					: new CertificateRequest("CN=test", (ECDsa)key, HashAlgorithmName.SHA256);
				raw = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1)).RawData;
				pkcs8 = key.ExportPkcs8PrivateKey();
			}
			var privateKey = new PrivateKeyInfo();
			AsnSerializer.iyfpu(privateKey, pkcs8);
			Certificate certificate = Certificate.tyrcu(raw, privateKey, false);
			byte[] hash = SHA256.HashData(Encoding.ASCII.GetBytes("transcript"));

			using (var helper = new HandshakeHelper())
			{
				qiibd message = helper.CreateHashSignDigitally(certificate, new[] { TlsSignatureSchemeID.ECDSA_SECP521R1_SHA512, expected }, hash, ConnectionEnd.Server);
				Assert.Equal(expected, message.jlnjp);

				byte[] content = Enumerable.Repeat((byte)0x20, 64).Concat(Encoding.ASCII.GetBytes("TLS 1.3, server CertificateVerify\0")).Concat(hash).ToArray();
				byte[] signature = message.ptjze.ToArray();
				byte[] publicKey = new X509Certificate2(raw).PublicKey.EncodedKeyValue.RawData;
				Assert.True(key is RSA r ? r.VerifyData(content, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pss)
					: key is ECDsa e ? e.VerifyData(content, signature, HashAlgorithmName.SHA256, DSASignatureFormat.Rfc3279DerSequence)
					: Org.BouncyCastle.Math.EC.Rfc8032.Ed25519.Verify(signature, 0, publicKey, 0, content, 0, content.Length));

				var peer = new Certificate(raw);
				Assert.True(helper.TryVerifyHashSignedDigitally(peer, signature, expected, hash, ConnectionEnd.Client));
				Assert.False(helper.TryVerifyHashSignedDigitally(peer, signature, expected, hash, ConnectionEnd.Server));
				Assert.Throws<Tls13SemanticException>(() => helper.CreateHashSignDigitally(certificate, new[] { TlsSignatureSchemeID.ECDSA_SECP521R1_SHA512 }, hash, ConnectionEnd.Server));
			}
		}
	}
}
