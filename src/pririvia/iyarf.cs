/*
 * Async contract with three methods that return ozetd: from an SshPublicKey with two byte arrays
 * and a string, from a string, or from an IntPtr. Two bool tasks take a key with a string, or two
 * strings. uicvm returns SspiAuthentication and outputs one ObjectIdentifier from a list. Further
 * members yield qqkjw, yvzux and strings.
 */
using Rebex.Net;
using Rebex.Security.Authentication;
using Rebex.Security.Cryptography;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace pririvia
{
    internal interface iyarf
    {
        Task zuxmr();
        bool jiwlu();
        Task<bool> lpddl(SshPublicKey p0, string p1);
        qqkjw wbeuy();
        Task<ozetd> fgzvz(SshPublicKey p0, byte[] p1, byte[] p2, string p3);
        Task<ozetd> jkuan(string p0);
        Task<ozetd> iucoh(IntPtr p0);
        yvzux ztpqd();
        SspiAuthentication uicvm(IEnumerable<ObjectIdentifier> p0, out ObjectIdentifier p1);
        Task<bool> vojmp(string p0, string p1);
        IEnumerable<string> pqmip();
    }
}
