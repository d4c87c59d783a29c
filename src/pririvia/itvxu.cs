using Rebex.Security.Cryptography;
using System;

namespace pririvia
{
    internal interface itvxu : IDisposable
    {
        bool lefcf(ivwhy p0, yamrj p1, tzply<byte> p2, HashingAlgorithmId p3);
        tzply<byte> ejzok(ivwhy p0, yamrj p1, HashingAlgorithmId p2);
    }
}
