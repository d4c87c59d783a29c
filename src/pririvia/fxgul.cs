using Rebex.Net;

namespace pririvia
{
    internal interface fxgul
    {
        flzud<dvapn> lkepp(tzply<byte> p0, snefs<njqrw> p1, snefs<bratk> p2, dkfdl p3);
    }
}
