/*
 * Byte-backed two-value enum: whtsr is 0 and jqhoi is 1.
 */
namespace pririvia
{
    internal enum dlxac : byte
    {
        whtsr = 0,
        jqhoi = 1
    }
}
