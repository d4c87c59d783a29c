using Rebex.Net;

namespace pririvia
{
    internal interface iecez
    {
        flzud<sjivi> otsox(tzply<byte> p0, nxyxe p1, snefs<oekgw> p2, pcoaz p3);
        flzud<sjivi> qxdan(tzply<byte> p0, nxyxe p1, sfjwy p2, snefs<oekgw> p3, pcoaz p4);
    }
}
