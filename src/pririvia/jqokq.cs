/*
 * String-keyed contract that builds a qupxv from two strings and an rwtpa with an ijtyb and a
 * tglba. It gets and sets an mtcmg per string, runs void actions on one or two strings, and
 * returns a uxfnd.
 */
namespace pririvia
{
    internal interface jqokq
    {
        qupxv kjqza(string p0, string p1);
        rwtpa joqmw(string p0, ijtyb p1, tglba p2);
        void pjxnw(string p0);
        void wzdfy(string p0);
        void ybdbr(string p0);
        mtcmg geqpd(string p0);
        void trgpg(string p0, mtcmg p1);
        void pwbuc(string p0, string p1);
        void ttnbo(string p0, string p1);
        uxfnd bmhru();
    }
}
