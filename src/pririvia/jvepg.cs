/*
 * Disposable npesy and otnfj contract that adds one method taking a cuusc.
 */
using Rebex.Net.Tls13;
using System;

namespace pririvia
{
    internal interface jvepg : IDisposable, npesy, otnfj
    {
        void jjroq(cuusc p0);
    }
}
