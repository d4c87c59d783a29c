using Rebex.Security.Cryptography;

namespace pririvia
{
    internal interface jltkn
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
