/*
 * Disposable contract: ejzok returns a byte slice for an ivwhy, a yamrj and a hash id, and lefcf
 * takes such a slice and returns a bool.
 */
using Rebex.Security.Cryptography;
using System;

namespace pririvia
{
    internal interface itvxu : IDisposable
    {
        bool lefcf(ivwhy p0, yamrj p1, ArraySlice<byte> p2, HashingAlgorithmId p3);
        ArraySlice<byte> ejzok(ivwhy p0, yamrj p1, HashingAlgorithmId p2);
    }
}
