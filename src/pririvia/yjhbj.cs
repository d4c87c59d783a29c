namespace pririvia
{
    internal interface yjhbj
    {
        bool rutke(ucuop p0);
        byte[] xruzr(byte[] p0, ucuop p1);
        byte[] Decrypt(byte[] p0, ucuop p1);
    }
}
