/*
 * Holds one SymmetricKeyAlgorithmId constant, cast from the raw value 7.
 */
using Rebex.Security.Cryptography;

namespace pririvia
{
    internal static class geiol
    {
        public const SymmetricKeyAlgorithmId exphr = (SymmetricKeyAlgorithmId)7;
    }
}
