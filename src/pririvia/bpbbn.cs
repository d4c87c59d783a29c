using lirsq = Rebex.Net.ISocket;
using vrmhf = Rebex.Net.ISocketExt;
using Rebex.Net;
using System;
using System.Threading.Tasks;

namespace pririvia
{
    internal interface bpbbn : IDisposable, lirsq, vrmhf, ytzxs
    {
        Task rynez();
        Task<int> ReceiveAsync(ArraySegment<byte> buffer);
        Task<int> SendAsync(ArraySegment<byte> buffer);
        Task ShutdownAsync();
        Task<Tls13Result<TlsVersion>> rpkae();
        Task yhsnd();
    }
}
