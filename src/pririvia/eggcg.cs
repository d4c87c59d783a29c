/*
 * Disposable uzttb that lists DistinguishedName values for a given ServerName.
 */
using System;

namespace pririvia
{
    internal interface eggcg : IDisposable, uzttb
    {
        ArraySlice<Rebex.Security.Certificates.DistinguishedName> lfecl(ServerName p0);
    }
}
