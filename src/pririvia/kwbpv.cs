/*
 * Holds two int constants: lcavo, which is 15, and onmls, which is 16.
 */
namespace pririvia
{
    internal static class kwbpv
    {
        internal const int lcavo = 15;
        internal const int onmls = 16;
    }
}
