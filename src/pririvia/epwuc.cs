/*
 * Two-value int enum in which jkkrf, the zero value, is the default.
 */
namespace pririvia
{
    internal enum epwuc : int
    {
        jkkrf = 0,
        wragq = 1
    }
}
