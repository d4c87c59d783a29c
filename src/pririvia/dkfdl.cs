/*
 * Extends iydoa, inheriting its ulong eccag, and adds a ulong-returning method.
 */
namespace pririvia
{
    internal interface dkfdl : iydoa
    {
        ulong pfsvp();
    }
}
