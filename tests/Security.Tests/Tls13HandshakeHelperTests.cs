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
		// CertificateVerify (RFC 8446, 4.4.3): the server signs 64 spaces, its context string, a zero
		// byte and the transcript hash; the client verifies that, and the client's string does not pass.
		[Theory]
		[InlineData("ecdsa", (int)bqhyc.ECDSA_SECP256R1_SHA256)]
		[InlineData("rsa", (int)bqhyc.RSA_PSS_RSAE_SHA256)]
		public void ServerCertificateVerifyIsSignedAndVerifiedWithTheServerContext(string keyType, int scheme)
		{
			var expected = (bqhyc)scheme;
			AsymmetricAlgorithm key = keyType == "rsa" ? RSA.Create(2048) : ECDsa.Create(ECCurve.NamedCurves.nistP256);
			var request = key is RSA rsa
				? new CertificateRequest("CN=test", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
				: new CertificateRequest("CN=test", (ECDsa)key, HashAlgorithmName.SHA256);
			X509Certificate2 x509 = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
			var privateKey = new PrivateKeyInfo();
			mcnos.iyfpu(privateKey, key.ExportPkcs8PrivateKey());
			Certificate certificate = Certificate.tyrcu(x509.RawData, privateKey, false);
			byte[] hash = SHA256.HashData(Encoding.ASCII.GetBytes("transcript"));

			using (var helper = new HandshakeHelper())
			{
				qiibd message = helper.CreateHashSignDigitally(certificate, new[] { bqhyc.ED25519, expected }, hash, kzcfd.Server);
				Assert.Equal(expected, message.jlnjp);

				byte[] content = Enumerable.Repeat((byte)0x20, 64).Concat(Encoding.ASCII.GetBytes("TLS 1.3, server CertificateVerify\0")).Concat(hash).ToArray();
				byte[] signature = message.ptjze.dtjxj();
				Assert.True(key is RSA r
					? r.VerifyData(content, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pss)
					: ((ECDsa)key).VerifyData(content, signature, HashAlgorithmName.SHA256, DSASignatureFormat.Rfc3279DerSequence));

				var peer = new Certificate(x509.RawData);
				Assert.True(helper.TryVerifyHashSignedDigitally(peer, signature, expected, hash, kzcfd.Client));
				Assert.False(helper.TryVerifyHashSignedDigitally(peer, signature, expected, hash, kzcfd.Server));
				Assert.Throws<Tls13SemanticException>(() => helper.CreateHashSignDigitally(certificate, new[] { bqhyc.ED25519 }, hash, kzcfd.Server));
			}
		}
	}
}
