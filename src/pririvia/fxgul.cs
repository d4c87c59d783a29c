using Rebex.Net;

namespace pririvia
{
    internal interface fxgul
    {
        flzud<DeserializeRecordResult> lkepp(tzply<byte> p0, snefs<njqrw> p1, snefs<IReadIVSetter> p2, dkfdl p3);
    }
}
