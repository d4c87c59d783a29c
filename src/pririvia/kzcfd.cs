namespace pririvia
{

    internal enum kzcfd : int
    {
        npuhj = 0,
        txvgr = 1,
        botwi = 2
    }
}
