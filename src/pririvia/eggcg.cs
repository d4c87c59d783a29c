using System;

namespace pririvia
{
    internal interface eggcg : IDisposable, uzttb
    {
        tzply<Rebex.Security.Certificates.DistinguishedName> lfecl(ServerName p0);
    }
}
