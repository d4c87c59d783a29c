/*
 * Exposes read-only descriptors of an asymmetric key: its algorithm name, its algorithm identifier
 * and its key size in bits or units the implementation defines.
 */
using Rebex.Security.Cryptography;

namespace pririvia
{
    internal interface IAsymmetricKeyInternal
    {
        string AlgorithmName
        {
            get; 
        }
        AsymmetricKeyAlgorithmId AlgorithmId
        {
            get; 
        }
        int KeySize
        {
            get; 
        }

    }
}
