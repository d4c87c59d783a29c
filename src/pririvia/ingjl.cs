namespace pririvia
{
    internal interface ingjl
    {
        bool obvtf(jczsk p0);
        byte[] hgrdf(byte[] p0, jczsk p1);
        bool munri(byte[] p0, byte[] p1, jczsk p2);
    }
}
