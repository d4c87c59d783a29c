/*
 * Async delegate that takes an ArraySegment of T0 and yields an int.
 */
using System;
using System.Threading.Tasks;

namespace pririvia
{
    internal delegate Task<int> cuhth<T0>(ArraySegment<T0> segment);
}
