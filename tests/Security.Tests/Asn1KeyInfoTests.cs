using System;
using System.Formats.Asn1;
using System.Security.Cryptography;
using pririvia;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
using Xunit;

namespace Security.Tests
{
	public class Asn1KeyInfoTests
	{
		private static readonly RSA Rsa = RSA.Create(1024);

		private static readonly ECDsa Ec = ECDsa.Create(ECCurve.NamedCurves.nistP256);

		private static byte[] Sample(string kind)
		{
			switch (kind)
			{
			case "pkcs8":
				return Rsa.ExportPkcs8PrivateKey();
			case "encrypted-pkcs8":
				return Rsa.ExportEncryptedPkcs8PrivateKey("pw", new PbeParameters(PbeEncryptionAlgorithm.Aes128Cbc, HashAlgorithmName.SHA256, 1));
			case "rsa-private":
				return Rsa.ExportRSAPrivateKey();
			case "rsa-public":
				return Rsa.ExportRSAPublicKey();
			case "spki":
				return Rsa.ExportSubjectPublicKeyInfo();
			case "ec-private":
				return Ec.ExportECPrivateKey();
			default:
				// the traditional DSA layout: version, p, q, g, y, x
				AsnWriter writer = new AsnWriter(AsnEncodingRules.DER);
				writer.PushSequence();
				for (int i = 0; i < 6; i++)
				{
					writer.WriteInteger(i + 5);
				}
				writer.PopSequence();
				return writer.Encode();
			}
		}

		[Theory]
		[InlineData("pkcs8", true, "qisar", KeyAlgorithm.Unsupported)]
		[InlineData("encrypted-pkcs8", true, "mmxya", KeyAlgorithm.Unsupported)]
		[InlineData("rsa-private", true, "exulq", KeyAlgorithm.RSA)]
		[InlineData("dsa-private", true, "exulq", KeyAlgorithm.DSA)]
		[InlineData("rsa-public", true, "vxfsd", KeyAlgorithm.RSA)]
		[InlineData("spki", true, "cvnhu", KeyAlgorithm.Unsupported)]
		[InlineData("ec-private", false, "cvnhu", KeyAlgorithm.Unsupported)]
		public void DetectorTellsFormatsApart(string kind, bool detected, string format, KeyAlgorithm algorithm)
		{
			byte[] data = Sample(kind);
			byte[] padded = new byte[data.Length + 3];
			data.CopyTo(padded, 0);

			PrivateKeyInfo.wklwp actualFormat;
			KeyAlgorithm actualAlgorithm;
			string algorithmId;
			Assert.Equal(detected, PrivateKeyFormatDetector.TryDetect(padded, data.Length, out actualFormat, out actualAlgorithm, out algorithmId));
			Assert.Equal(format, actualFormat.ToString());
			Assert.Equal(algorithm, actualAlgorithm);
		}

		[Fact]
		public void PublicKeyInfoReadsAndWritesBackWhatDotNetWrote()
		{
			byte[] rsaSpki = Rsa.ExportSubjectPublicKeyInfo();
			PublicKeyInfo rsaInfo = new PublicKeyInfo();
			using (AsnSerializer parser = new AsnSerializer(rsaInfo))
			{
				parser.Write(rsaSpki, 0, rsaSpki.Length);
			}
			Assert.Equal(rsaSpki, rsaInfo.Encode());
			RSAParameters expected = Rsa.ExportParameters(false);
			Assert.Equal(expected.Modulus, rsaInfo.GetRSAParameters().Modulus);
			Assert.Equal(rsaSpki, new PublicKeyInfo(expected).Encode());

			// the curve OID travels as algorithm parameters
			byte[] ecSpki = Ec.ExportSubjectPublicKeyInfo();
			PublicKeyInfo ecInfo = new PublicKeyInfo();
			AsnSerializer.iyfpu(ecInfo, ecSpki);
			Assert.Equal(ecSpki, ecInfo.Encode());
			Assert.Equal("1.2.840.10045.2.1", ecInfo.KeyAlgorithm.Oid.Value);
		}

		[Fact]
		public void PrivateKeyInfoReadsAndWritesBackWhatDotNetWrote()
		{
			byte[] rsaPkcs8 = Rsa.ExportPkcs8PrivateKey();
			PrivateKeyInfo rsaInfo = new PrivateKeyInfo();
			AsnSerializer.iyfpu(rsaInfo, rsaPkcs8);
			Assert.Equal(rsaPkcs8, rsaInfo.Encode());
			RSAParameters parameters = rsaInfo.GetRSAParameters();
			Assert.Equal(Rsa.ExportParameters(true).D, parameters.D);

			// built from parameters without DP and DQ, as SSH keys come
			parameters.DP = null;
			parameters.DQ = null;
			Assert.Equal(rsaPkcs8, new PrivateKeyInfo(parameters).Encode());

			// the public key comes out of the embedded ECPrivateKey
			byte[] ecPkcs8 = Ec.ExportPkcs8PrivateKey();
			PrivateKeyInfo ecInfo = new PrivateKeyInfo();
			AsnSerializer.iyfpu(ecInfo, ecPkcs8);
			Assert.Equal(ecPkcs8, ecInfo.Encode());
			Assert.Equal(Ec.ExportSubjectPublicKeyInfo(), ecInfo.GetPublicKey().Encode());
		}

		[Theory]
		[InlineData("truncated")]
		[InlineData("trailing")]
		[InlineData("not-a-sequence")]
		[InlineData("missing-key")]
		public void MalformedKeyInfoIsRefused(string kind)
		{
			byte[] spki = Rsa.ExportSubjectPublicKeyInfo();
			byte[] data;
			switch (kind)
			{
			case "truncated":
				data = spki[..^1];
				break;
			case "trailing":
				data = new byte[spki.Length + 1];
				spki.CopyTo(data, 0);
				break;
			case "not-a-sequence":
				data = (byte[])spki.Clone();
				data[0] = 0x31;
				break;
			default:
				AsnWriter writer = new AsnWriter(AsnEncodingRules.DER);
				writer.PushSequence();
				writer.WriteEncodedValue(DerWriter.xpitq(new AlgorithmIdentifier(new Rebex.Security.Cryptography.ObjectIdentifier("1.3.101.112"))));
				writer.PopSequence();
				data = writer.Encode();
				break;
			}
			Assert.Throws<CryptographicException>(() => AsnSerializer.iyfpu(new PublicKeyInfo(), data));
		}

		[Fact]
		public void MlDsaKeyFromBouncyCastleSurvivesPkcs8()
		{
			IAsymmetricKeyAlgorithmAdapterInternal adapter = MLDsaSshKeyInternal.CreateOrNull("mldsa44", MLDsaSupport.GetMethods("mldsa44"));
			IAsymmetricKeyInternal key = adapter.CreateKey();
			byte[] pkcs8 = ((IKeyInfoProviderInternal)key).GetPrivateKeyInfo(false).Encode();

			// seed and expanded key are read back through the key info and give the same key
			PrivateKeyInfo info = new PrivateKeyInfo();
			AsnSerializer.iyfpu(info, pkcs8);
			Assert.Equal(pkcs8, info.Encode());
			Assert.Equal(32, info.GetPrivateSeed().Length);
			IAsymmetricKeyInternal imported = adapter.FromPrivateKeyInfo(info);
			SignatureParameters parameters = SignatureParameters.CreateDefault();
			byte[] signature = ((ISignerInternal)imported).SignHash(new byte[] { 1, 2, 3 }, parameters);
			IAsymmetricKeyInternal verifier = adapter.FromPublicKeyInfo(((IKeyInfoProviderInternal)key).GetPublicKeyInfo());
			Assert.True(((ISignerInternal)verifier).VerifyHash(new byte[] { 1, 2, 3 }, signature, parameters));
			Assert.False(((ISignerInternal)verifier).VerifyHash(new byte[] { 1, 2, 4 }, signature, parameters));

			// a seed alone is written under [0] and read back
			PrivateKeyInfo seedOnly = new PrivateKeyInfo(new MlDsaPrivateKey("mldsa44", info.GetPrivateSeed(), null), null, AlgorithmIdentifier.FromAlgorithmName("mldsa44"));
			PrivateKeyInfo seedRead = new PrivateKeyInfo();
			AsnSerializer.iyfpu(seedRead, seedOnly.Encode());
			Assert.Equal(info.GetPrivateSeed(), seedRead.GetPrivateSeed());
			Assert.Null(seedRead.GetPrivateKey());
		}

		[Fact]
		public void DerSignatureConverterMatchesDotNetFormats()
		{
			byte[] data = { 1, 2, 3 };
			byte[] raw = Ec.SignData(data, HashAlgorithmName.SHA256);
			byte[] der = DerSignatureConverter.Encode(raw, 64);
			Assert.True(Ec.VerifyData(data, der, HashAlgorithmName.SHA256, DSASignatureFormat.Rfc3279DerSequence));
			Assert.Equal(raw, DerSignatureConverter.Decode(der, 64));
			Assert.Throws<CryptographicException>(() => DerSignatureConverter.Decode(der, 32));
		}
	}
}
