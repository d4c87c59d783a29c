/*
 * Read-only query contract. It exposes a bool flag and string-keyed lookups that return string
 * arrays, a HashingAlgorithm, pgvzi, zvfnd, hqnmd or a nullable int. It also returns an int array
 * and offers a bool lookup by int that outputs DiffieHellmanParameters.
 */
using Rebex.Security.Cryptography;

namespace pririvia
{
    internal interface dtxsw
    {
        bool bqjsm
        {
            get; 
        }
        string[] fwskr(string p0);
        HashingAlgorithm fodas(string p0);
        bool aqjoa(int p0, out DiffieHellmanParameters p1);
        int[] iguve();
        string[] wnfvj();
        pgvzi qgoeh(string p0);
        string[] ahsho(string p0);
        zvfnd fkrvb(string p0, bool p1);
        string[] wbrbq(string p0);
        hqnmd xfweg(string p0);
        string[] effpt();
        int? ibinu(string p0);
        string[] xmfhm();
    }
}
