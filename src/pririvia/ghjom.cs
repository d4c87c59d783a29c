/*
 * Returns a byte array, takes a Stream, returns a byte for a long, and exposes a long property.
 */
using System.IO;

namespace pririvia
{
    internal interface ghjom
    {
        byte[] bgemc();
        void csmeh(Stream p0);
        byte szvbz(long p0);
        long cnezx
        {
            get; 
        }

    }
}
