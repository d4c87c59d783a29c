/*
 * Two int values: qkgsx is 0 and the default, and axkbk is 1.
 */
namespace pririvia
{
    internal enum hlwag : int
    {
        qkgsx = 0,
        axkbk = 1
    }
}
