/*
 * Disposable async contract that returns an int for an ftjoc, with or without a TimeSpan.
 */
using System;
using System.Threading.Tasks;

namespace pririvia
{
    internal interface iiwgt : IDisposable, afufr, dttlb, ytzxs
    {
        Task<int> cvade(ftjoc p0);
        Task<int> kzsdv(ftjoc p0, TimeSpan p1);
    }
}
