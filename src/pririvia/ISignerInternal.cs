/*
 * Signs and verifies already computed hashes under given signature parameters, and runs a boolean
 * check on parameters alone.
 */
namespace pririvia
{
    internal interface ISignerInternal
    {
        bool obvtf(Rebex.Security.Cryptography.SignatureParameters p0);
        byte[] SignHash(byte[] p0, Rebex.Security.Cryptography.SignatureParameters p1);
        bool VerifyHash(byte[] p0, byte[] p1, Rebex.Security.Cryptography.SignatureParameters p2);
    }
}
