using System;
using System.Formats.Asn1;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using pririvia;
using Rebex.Net;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
using Xunit;

namespace Security.Tests
{
	public class CertificateTests
	{
		private static readonly DateTimeOffset Now = DateTimeOffset.UtcNow;

		private static readonly X509Certificate2 Root;

		private static readonly X509Certificate2 Intermediate;

		static CertificateTests()
		{
			ECDsa rootKey = ECDsa.Create(ECCurve.NamedCurves.nistP256);
			CertificateRequest rootRequest = new CertificateRequest("CN=Test Root, O=Test", rootKey, HashAlgorithmName.SHA256);
			rootRequest.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
			Root = rootRequest.CreateSelfSigned(Now.AddDays(-30), Now.AddDays(30));

			ECDsa intermediateKey = ECDsa.Create(ECCurve.NamedCurves.nistP256);
			CertificateRequest intermediateRequest = new CertificateRequest("CN=Test Intermediate, O=Test", intermediateKey, HashAlgorithmName.SHA256);
			intermediateRequest.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
			Intermediate = intermediateRequest.Create(Root, Now.AddDays(-30), Now.AddDays(30), new byte[] { 2 }).CopyWithPrivateKey(intermediateKey);
		}

		private static X509Certificate2 CreateLeaf(string commonName, bool expired)
		{
			using (ECDsa key = ECDsa.Create(ECCurve.NamedCurves.nistP256))
			{
				CertificateRequest request = new CertificateRequest("CN=" + commonName + ", O=Test", key, HashAlgorithmName.SHA256);
				SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
				names.AddDnsName("alt.example.test");
				request.CertificateExtensions.Add(names.Build());
				DateTimeOffset notAfter = expired ? Now.AddDays(-10) : Now.AddDays(10);
				return request.Create(Intermediate, notAfter.AddDays(-10), notAfter, new byte[] { 3 });
			}
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void ChainOfLeafIntermediateAndRootBuildsUnlessTheLeafExpired(bool expired)
		{
			CertificateChain chain = new CertificateChain();
			chain.Add(new Certificate(CreateLeaf("server.test", expired).RawData));
			chain.Add(new Certificate(Intermediate.RawData));
			chain.Add(new Certificate(Root.RawData));

			Assert.Equal(3, chain.Count);
			Assert.Equal("CN=server.test, O=Test", chain.LeafCertificate.GetSubjectName());
			Assert.Same(chain[2], chain.RootCertificate);
			Assert.False(chain.LeafCertificate.IsSelfSigned);
			Assert.Equal(KeyAlgorithm.ECDsa, chain.LeafCertificate.KeyAlgorithm);
			Assert.Equal("1.2.840.10045.3.1.7", chain.LeafCertificate.cdudn());
			Assert.Equal(SignatureHashAlgorithm.SHA256, chain.LeafCertificate.GetSignatureHashAlgorithm());

			using (X509Chain x509Chain = new X509Chain())
			{
				x509Chain.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
				x509Chain.ChainPolicy.CustomTrustStore.Add(Root);
				x509Chain.ChainPolicy.ExtraStore.Add(Intermediate);
				x509Chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;

				Assert.Equal(!expired, X509Interop.TryBuildChain(x509Chain, chain.LeafCertificate));
				Assert.Equal(3, x509Chain.ChainElements.Count);
				Assert.Equal(expired, x509Chain.ChainStatus.Any(s => s.Status == X509ChainStatusFlags.NotTimeValid));
			}

			CertificateChain withoutRoot = chain.sdusw();
			Assert.Equal(3, withoutRoot.Count);
			Assert.Null(new CertificateChain().RootCertificate);
		}

		[Theory]
		[InlineData(false, TlsCertificateAcceptance.UnknownAuthority)]
		[InlineData(true, TlsCertificateAcceptance.Expired)]
		public void DefaultVerifierRanksTheChainProblems(bool expired, TlsCertificateAcceptance expected)
		{
			CertificateChain chain = new CertificateChain();
			chain.Add(new Certificate(CreateLeaf("server.test", expired).RawData));
			chain.Add(new Certificate(Intermediate.RawData));
			chain.Add(new Certificate(Root.RawData));

			Assert.Equal(expected, CertificateVerifier.Default.Verify(null, "server.test", chain));
			Assert.Equal(TlsCertificateAcceptance.Bad, CertificateVerifier.Default.Verify(null, "server.test", new CertificateChain()));
		}

		[Fact]
		public void CertificateWithKeyRebuildsTheCertificateWithItsPrivateKey()
		{
			using (ECDsa key = ECDsa.Create(ECCurve.NamedCurves.nistP256))
			using (CertificateStore store = new CertificateStore(CertificateStoreName.My, CertificateStoreLocation.CurrentUser))
			{
				X509Certificate2 x509 = new CertificateRequest("CN=keyed", key, HashAlgorithmName.SHA256).CreateSelfSigned(Now.AddDays(-1), Now.AddDays(1));
				PrivateKeyInfo privateKey = new PrivateKeyInfo();
				AsnSerializer.iyfpu(privateKey, key.ExportPkcs8PrivateKey());
				CertificateWithKey withKey = new CertificateWithKey(X509CertificateLoader.LoadCertificate(x509.RawData), privateKey);

				Certificate certificate = withKey.ToCertificate(store);

				Assert.True(certificate.HasPrivateKey());
				Assert.True(certificate.IsSelfSigned);
				using (ECDsa bound = certificate.llbkt().GetECDsaPrivateKey())
				{
					byte[] signature = bound.SignData(new byte[] { 1 }, HashAlgorithmName.SHA256);
					Assert.True(key.VerifyData(new byte[] { 1 }, signature, HashAlgorithmName.SHA256));
				}
				Assert.False(withKey.ToX509Certificate2().HasPrivateKey);
				Assert.True(withKey.HasThumbprint(x509.GetCertHash()));
				Assert.False(new Certificate(x509.RawData).HasPrivateKey());
			}
		}

		[Theory]
		[InlineData("server.test", "SERVER.test", ValidationOptions.None, true)]
		[InlineData("server.test", "alt.example.test", ValidationOptions.None, true)]
		[InlineData("server.test", "other.test", ValidationOptions.None, false)]
		[InlineData("server.test", "other.test", ValidationOptions.IgnoreCnNotMatch, true)]
		[InlineData("*.example.test", "www.example.test", ValidationOptions.None, true)]
		[InlineData("*.example.test", "example.test", ValidationOptions.None, true)]
		[InlineData("*.example.test", "a.www.example.test", ValidationOptions.None, false)]
		[InlineData("*.test", "server.test", ValidationOptions.None, false)]
		public void ServerNameIsCheckedAgainstCommonNameAndAlternativeNames(string commonName, string serverName, ValidationOptions options, bool valid)
		{
			Certificate leaf = new Certificate(CreateLeaf(commonName, false).RawData);
			Assert.Equal(commonName, leaf.GetCommonName());

			ValidationResult result = new ValidationResult(ValidationStatus.Ok);
			result.ValidateCommonName(leaf, serverName, options);

			Assert.Equal(valid, result.Valid);
			Assert.Equal(valid ? ValidationStatus.Ok : ValidationStatus.CnNotMatch, result.Status);
		}

		[Fact]
		public void DistinguishedNameIsFormattedInReverseWithQuotedAndMultiValuedParts()
		{
			AsnWriter writer = new AsnWriter(AsnEncodingRules.DER);
			writer.PushSequence();
			WriteRdn(writer, "2.5.4.6", UniversalTagNumber.PrintableString, "CZ");
			WriteRdn(writer, "2.5.4.10", UniversalTagNumber.UTF8String, "Acme, Inc");
			// DER sorts the SET, so CN comes before OU in the encoding and in the text
			writer.PushSetOf();
			WriteAttribute(writer, "2.5.4.11", UniversalTagNumber.UTF8String, "Dev");
			WriteAttribute(writer, "2.5.4.3", UniversalTagNumber.UTF8String, "a\\b");
			writer.PopSetOf();
			WriteRdn(writer, "1.2.3.4", UniversalTagNumber.UTF8String, "A");
			writer.PopSequence();

			DistinguishedName name = new DistinguishedName(writer.Encode());

			Assert.Equal("OID.1.2.3.4=#0C0141, CN=\"a\\b\" + OU=Dev, O=\"Acme, Inc\", C=CZ", name.ToString());
		}

		[Fact]
		public void DistinguishedNameWithEmptyRelativeNameIsRejected()
		{
			AsnWriter writer = new AsnWriter(AsnEncodingRules.DER);
			writer.PushSequence();
			writer.PushSetOf();
			writer.PopSetOf();
			writer.PopSequence();

			Assert.Throws<nvpam>(() => new DistinguishedName(writer.Encode()).ToString());
		}

		private static void WriteRdn(AsnWriter writer, string oid, UniversalTagNumber type, string value)
		{
			writer.PushSetOf();
			WriteAttribute(writer, oid, type, value);
			writer.PopSetOf();
		}

		private static void WriteAttribute(AsnWriter writer, string oid, UniversalTagNumber type, string value)
		{
			writer.PushSequence();
			writer.WriteObjectIdentifier(oid);
			writer.WriteCharacterString(type, value);
			writer.PopSequence();
		}

		[Fact]
		public void OcspRequestEncodesTheCertificateIdAndReadsBack()
		{
			byte[] nameHash = SHA1.HashData(Intermediate.SubjectName.RawData);
			byte[] keyHash = SHA1.HashData(Intermediate.PublicKey.EncodedKeyValue.RawData);
			byte[] serial = new byte[] { 0x00, 0x9A, 0x01 };
			gexpg id = new gexpg(new AlgorithmIdentifier(new ObjectIdentifier("1.3.14.3.2.26")), nameHash, keyHash, serial);

			byte[] der = DerWriter.xpitq(new OcspRequest(id, OcspExtension.CreateNonce(new byte[] { 7, 7 })));

			AsnReader tbs = new AsnReader(der, AsnEncodingRules.DER).ReadSequence().ReadSequence();
			AsnReader certId = tbs.ReadSequence().ReadSequence().ReadSequence();
			Assert.Equal("1.3.14.3.2.26", certId.ReadSequence().ReadObjectIdentifier());
			Assert.Equal(nameHash, certId.ReadOctetString());
			Assert.Equal(keyHash, certId.ReadOctetString());
			Assert.Equal(serial, certId.ReadIntegerBytes().ToArray());
			Assert.False(certId.HasData);
			AsnReader extension = tbs.ReadSequence(new Asn1Tag(TagClass.ContextSpecific, 2)).ReadSequence().ReadSequence();
			Assert.Equal(OcspExtension.NonceOid, extension.ReadObjectIdentifier());
			Assert.False(tbs.HasData);

			OcspRequest read = OcspRequest.Load(new MemoryStream(der));
			Assert.Equal(1, read.RequestList.Count);
			Assert.NotNull(read.RequestExtensions[OcspExtension.NonceOid]);
			Assert.False(read.IsSigned);
			Assert.Equal(der, DerWriter.xpitq(read));
		}

		[Fact]
		public void CrlDistributionPointsRoundTripTheirUrls()
		{
			CrlDistributionPointCollection points = new CrlDistributionPointCollection();
			points.Add(new CrlDistributionPoint("http://crl.test/a.crl", "ldap://crl.test/b"));
			byte[] der = DerWriter.xpitq(points);

			CrlDistributionPointCollection read = new CrlDistributionPointCollection();
			AsnSerializer.iyfpu(read, der);

			Assert.Equal(1, read.Count);
			Assert.Equal("http://crl.test/a.crl", read[0].Url);
			Assert.Equal(new[] { "http://crl.test/a.crl", "ldap://crl.test/b" }, read[0].GetUrls());
		}
	}
}
