using System;
using System.Security.Cryptography;
using HttpLib.KeyFormats;
using pririvia;
using Rebex.Security.Cryptography.Pkcs;
using Xunit;

namespace Security.Tests
{
	public class CngTests
	{
		[Fact]
		public void PostQuantumPublicBlobKeepsTheKeyAndRefusesAnotherMagic()
		{
			var name = new KeyFormatName("2.16.840.1.101.3.4.3.17", new KeyFormat("44"));
			byte[] key = RandomNumberGenerator.GetBytes(1312);
			var kpsd = new KpsdPublicKeyFormatter(name);

			byte[] blob = kpsd.FormatPublicKey(new PublicKeyInfo(AlgorithmIdentifier.FromOid(name.AlgorithmOid), key));
			Assert.Equal(new byte[] { 0x44, 0x53, 0x50, 0x4B }, blob[..4]);
			PublicKeyInfo parsed = kpsd.ParsePublicKey(blob);
			Assert.Equal(key, parsed.ToBytes());
			Assert.Equal(name.AlgorithmOid, parsed.KeyAlgorithm.Oid.Value);

			byte[] pklm = new PklmPublicKeyFormatter(name).FormatPublicKey(parsed);
			Assert.Throws<CryptographicException>(() => kpsd.ParsePublicKey(pklm));
			Assert.Throws<NotSupportedException>(() => kpsd.ParsePrivateKey(blob));
		}
	}
}
