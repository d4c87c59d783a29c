/*
 * Disposable contract whose one method returns an int from five byte slices.
 */
using System;

namespace pririvia
{
    internal interface djsmz : IDisposable
    {
        int ixwkp(ArraySlice<byte> p0, ArraySlice<byte> p1, ArraySlice<byte> p2, ArraySlice<byte> p3, ArraySlice<byte> p4);
    }
}
