/*
 * Twenty int values numbered 1 to 20 with no zero member. As a result, default(dokbk) is 0 and
 * matches no named value, so code reading an unset field must handle that case.
 */
namespace pririvia
{
    internal enum dokbk : int
    {
        yitcf = 1,
        uiaqe = 2,
        tgamo = 3,
        fnzov = 4,
        lrccd = 5,
        ujqzh = 6,
        edfjz = 7,
        gzusp = 8,
        dmtba = 9,
        nkiby = 10,
        dxvuj = 11,
        kmkpu = 12,
        pnlcy = 13,
        rcsbc = 14,
        sjpsr = 15,
        ijyvj = 16,
        obiqc = 17,
        hkwqq = 18,
        suiha = 19,
        wabns = 20
    }
}
