/*
 * Single method that yields a KeyMaterialDeriver from a byte array.
 */
using Rebex.Security.Cryptography;

namespace pririvia
{
    internal interface hcnuw
    {
        KeyMaterialDeriver ergmi(byte[] p0);
    }
}
