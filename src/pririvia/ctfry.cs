using zuetk = Rebex.Net.Tls13.MessageLength;
using ukbez = Rebex.Security.Cryptography.HashingAlgorithmId;
using Rebex.Net.Tls13;
using System;

namespace pririvia
{
    internal interface ctfry : IDisposable
    {
        tzwar hmqdg(StandardCipherSuite p0);
        bool wblye(StandardCipherSuite p0);
        cjfch yfnut(StandardCipherSuite p0);
        zuetk zvard(StandardCipherSuite p0);
        ukbez vagyn(StandardCipherSuite p0);
        ArraySlice<StandardCipherSuite> epfgj();
    }
}
