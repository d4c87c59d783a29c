/*
 * Three int values numbered 0 to 2; wllpq is the default.
 */
namespace pririvia
{
    internal enum ftjoc : int
    {
        wllpq = 0,
        mbgyq = 1,
        udqgf = 2
    }
}
