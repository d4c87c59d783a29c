/*
 * Disposable oihmz and npesy contract that adds one method taking a cuusc.
 */
using Rebex.Net.Tls13;
using System;

namespace pririvia
{
    internal interface isycf : oihmz, npesy, IDisposable
    {
        void ntdoi(cuusc p0);
    }
}
