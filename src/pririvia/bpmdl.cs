/*
 * Supplies an SshPrivateKey plus two strings, one through a property and one through a method.
 */
using Rebex.Net;

namespace pririvia
{
    internal interface bpmdl
    {
        SshPrivateKey kdrzd();
        string atjsm
        {
            get; 
        }
        string pbtkr();
    }
}
