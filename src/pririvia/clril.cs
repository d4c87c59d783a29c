/*
 * Three-value int enum numbered 0 to 2, with wnrgp as the default.
 */
namespace pririvia
{
    internal enum clril : int
    {
        wnrgp = 0,
        jedgm = 1,
        wdkbg = 2
    }
}
