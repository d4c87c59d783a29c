/*
 * Disposable contract joining oihmz and npesy, adding one method that takes an IV.
 */
using Rebex.Net.Tls13;
using System;

namespace pririvia
{
    internal interface bchqb : oihmz, npesy, IDisposable
    {
        void nhcgg(IV p0);
    }
}
