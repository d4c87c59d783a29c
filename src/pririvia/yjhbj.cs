namespace pririvia
{
    internal interface yjhbj
    {
        bool rutke(ucuop p0);
        byte[] xruzr(byte[] p0, ucuop p1);
        byte[] qyobp(byte[] p0, ucuop p1);
    }
}
