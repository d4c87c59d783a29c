/*
 * Two methods over a byte array and two ints, an oaxjt property, and a parameterless method
 * returning an int.
 */
namespace pririvia
{
    internal interface fvomo
    {
        int millb(byte[] p0, int p1, int p2);
        oaxjt jxmao
        {
            get; 
        }
        void bswaw(byte[] p0, int p1, int p2, zfahu p3);
        int fypsj();
    }
}
