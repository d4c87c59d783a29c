namespace pririvia
{
    internal enum bqhyc : ushort
    {
        geckm = 0,
        iiyls = 1025,
        kpxie = 1281,
        wsqep = 1537,
        blrcd = 1027,
        iasbw = 1283,
        yxjiw = 1539,
        yhmsd = 2052,
        mdtgo = 2053,
        wulha = 2054,
        dtbeb = 2055,
        rggvv = 2056,
        eghgt = 2057,
        hbjqb = 2058,
        jbfrj = 2059,
        ufawv = 2308,
        ahdak = 2309,
        fkzct = 2310,
        iwuzk = 513,
        iqyka = 515,
        dsbri = 2074,
        agndl = 2075,
        dwagk = 2076
    }
}
