/*
 * Stores and returns a TlsSession keyed by a byte array.
 */
using Rebex.Net;

namespace pririvia
{
    internal interface dswky
    {
        void uwzrt(byte[] p0, TlsSession p1);
        TlsSession wwfau(byte[] p0);
    }
}
