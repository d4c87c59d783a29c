/*
 * Two methods that produce a Tls13Result of sjivi from a byte slice and a ContentType; qxdan also
 * takes a TlsProtocolVersion.
 */
using Rebex.Net;

namespace pririvia
{
    internal interface iecez
    {
        Tls13Result<sjivi> otsox(ArraySlice<byte> p0, ContentType p1, Optional<IWriteIVSetter> p2, pcoaz p3);
        Tls13Result<sjivi> qxdan(ArraySlice<byte> p0, ContentType p1, TlsProtocolVersion p2, Optional<IWriteIVSetter> p3, pcoaz p4);
    }
}
