/*
 * Turns a byte slice and optional inputs into a Tls13Result of DeserializeRecordResult.
 */
using Rebex.Net;

namespace pririvia
{
    internal interface fxgul
    {
        Tls13Result<DeserializeRecordResult> lkepp(ArraySlice<byte> p0, Optional<njqrw> p1, Optional<IReadIVSetter> p2, dkfdl p3);
    }
}
