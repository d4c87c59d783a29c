/*
 * Byte enum of three values numbered 0 to 2; rjdze is the default.
 */
namespace pririvia
{
    internal enum jeutf : byte
    {
        rjdze = 0,
        cvnpz = 1,
        zbbyn = 2
    }
}
