using System;
using System.Threading.Tasks;

namespace pririvia
{
    /// <summary>
    /// Async I/O contract with six int-returning methods. Each takes either a byte array with two
    /// ints or an ArraySlice, and each can be preceded by an int. The slice forms also come with a
    /// CancellationToken overload. Three further tasks, one of them taking a nullable int, complete
    /// it along with a string, a bool and an int property.
    /// </summary>
    internal interface gquqe
    {
        Task<int> jaivf(byte[] p0, int p1, int p2);
        Task<int> drimr(int p0, byte[] p1, int p2, int p3);
        Task<int> hllsr(ArraySlice<byte> p0);
        Task<int> enfto(ArraySlice<byte> p0, System.Threading.CancellationToken p1);
        Task<int> vstis(int p0, ArraySlice<byte> p1);
        Task<int> oeaao(int p0, ArraySlice<byte> p1, System.Threading.CancellationToken p2);
        Task iawwb();
        Task bohwq(Nullable<int> p0);
        Task hnzej();
        string smjzk
        {
            get; 
        }
        bool hycdu
        {
            get; 
        }
        int dralv
        {
            get; 
        }
    }
}
