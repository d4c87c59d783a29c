using Rebex.Security.Cryptography;

namespace pririvia
{
    internal interface IAsymmetricKeyInternal
    {
        string nxkel
        {
            get; 
        }
        AsymmetricKeyAlgorithmId kukge
        {
            get; 
        }
        int KeySize
        {
            get; 
        }

    }
}
