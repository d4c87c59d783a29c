/*
 * All three array references share offset 0, so setting any one field makes the other two refer to
 * that same array object.
 */
using System.Runtime.InteropServices;

namespace pririvia
{
    [StructLayout(LayoutKind.Explicit)]
    internal struct giflf
    {
        [FieldOffset(0)]
        public byte[] aqnlx;
        [FieldOffset(0)]
        public ulong[] amddu;
        [FieldOffset(0)]
        public uint[] qflog;
    }
}
