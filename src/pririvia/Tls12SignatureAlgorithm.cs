/*
 * TLS 1.2 signature algorithm codes in 16 bits, hash byte high and signature byte low; 1025 is
 * 0x0401.
 */
namespace pririvia
{
    internal enum Tls12SignatureAlgorithm : ushort
    {
        aifbg = 0,
        vdyfq = 1025,
        shgey = 1281,
        dnmlh = 1537,
        rkgzz = 1027,
        lruwf = 1283,
        gqyjd = 1539,
        fobql = 2055,
        wyfbx = 2056,
        scoea = 2308,
        otvag = 2309,
        ampad = 2310,
        gbems = 513,
        wsbdu = 515,
        dvmre = 514
    }
}
