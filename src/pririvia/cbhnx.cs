/*
 * Holds one HashingAlgorithmId constant, cast from the raw value 9.
 */
using Rebex.Security.Cryptography;

namespace pririvia
{
    internal static class cbhnx
    {
        public const HashingAlgorithmId ltwky = (HashingAlgorithmId)9;
    }
}
