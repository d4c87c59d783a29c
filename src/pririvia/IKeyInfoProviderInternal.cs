using Rebex.Security.Cryptography.Pkcs;

namespace pririvia
{
    internal interface IKeyInfoProviderInternal
    {
        System.Security.Cryptography.CspParameters GetCapiParameters();
        PublicKeyInfo GetPublicKeyInfo();
        PrivateKeyInfo GetPrivateKeyInfo(bool p0);
    }
}
