/*
 * Generic delegate mapping one T0 argument to a T1 result.
 */
namespace pririvia
{
    internal delegate T1 bwnqg<T0, T1>(T0 ta1);
}
