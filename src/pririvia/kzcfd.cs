namespace pririvia
{

    internal enum kzcfd : int
    {
        cnwjg = 0,
        txvgr = 1,
        botwi = 2
    }
}
