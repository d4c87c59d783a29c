using Rebex.Net;

namespace pririvia
{
    internal interface iecez
    {
        flzud<sjivi> otsox(tzply<byte> p0, ContentType p1, snefs<IWriteIVSetter> p2, pcoaz p3);
        flzud<sjivi> qxdan(tzply<byte> p0, ContentType p1, TlsProtocolVersion p2, snefs<IWriteIVSetter> p3, pcoaz p4);
    }
}
