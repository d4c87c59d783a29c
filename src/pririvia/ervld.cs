/*
 * Disposable dttlb and ytzxs contract that adds an async send of a byte segment and an async
 * shutdown.
 */
using System;
using System.Threading.Tasks;

namespace pririvia
{
    internal interface ervld : IDisposable, dttlb, ytzxs
    {
        Task<int> SendAsync(ArraySegment<byte> data);
        Task ShutdownAsync();
    }
}
