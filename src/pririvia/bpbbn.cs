/*
 * Disposable socket contract built on ISocket, ISocketExt and ytzxs. It adds task-based receive,
 * send and shutdown over ArraySegment buffers, plus three parameterless tasks, one of which
 * returns Tls13Result<TlsVersion>.
 */
using Rebex.Net;
using System;
using System.Threading.Tasks;

namespace pririvia
{
    internal interface bpbbn : IDisposable, ISocket, ISocketExt, ytzxs
    {
        Task rynez();
        Task<int> ReceiveAsync(ArraySegment<byte> buffer);
        Task<int> SendAsync(ArraySegment<byte> buffer);
        Task ShutdownAsync();
        Task<Tls13Result<TlsVersion>> rpkae();
        Task yhsnd();
    }
}
