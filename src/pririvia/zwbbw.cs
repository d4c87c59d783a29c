using Rebex.Security.Cryptography.Pkcs;

namespace pririvia
{
    internal interface zwbbw
    {
        PrivateKeyInfo bqizp(byte[] p0);
        byte[] loscr(PrivateKeyInfo p0);
    }
}
