using pririvia;
using Rebex.Security.Cryptography;
using Xunit;

namespace Security.Tests
{
	public class CngTests
	{
		[Fact]
		public void OffWindowsTheManagedKeysServe()
		{
			Assert.Null(aynaf.ppqoa("ecdsa-sha2-nistp256"));
			DiffieHellmanParameters group;
			Assert.True(DiffieHellmanHelper.TryGetGroup(2048, out group));
			Assert.IsType<DiffieHellmanManaged>(DiffieHellmanHelper.CreateKeyExchange(group, fqokp.ocxzp));
			using (AsymmetricKeyAlgorithm a = new AsymmetricKeyAlgorithm())
			{
				a.GenerateKey(AsymmetricKeyAlgorithmId.ECDH, "1.2.840.10045.3.1.7");
				Assert.Equal(256, a.KeySize);
			}
		}
	}
}
