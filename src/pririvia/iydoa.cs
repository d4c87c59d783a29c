/*
 * Exposes a single read-only ulong property, which dkfdl builds on.
 */
namespace pririvia
{
    internal interface iydoa
    {
        ulong eccag
        {
            get; 
        }

    }
}
