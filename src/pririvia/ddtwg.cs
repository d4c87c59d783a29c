/*
 * Exposes a bool flag and SslSettings, plus a method that receives
 * SslCertificateValidationEventArgs.
 */
using Rebex.Net;

namespace pririvia
{
    internal interface ddtwg
    {
        bool fvdss
        {
            get; 
        }
        void gsuqm(SslCertificateValidationEventArgs p0);
        SslSettings nbbem
        {
            get; 
        }

    }
}
