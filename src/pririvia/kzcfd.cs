namespace pririvia
{

    internal enum kzcfd : int
    {
        cnwjg = 0,
        txvgr = 1,
        botwi = 2,
        Server = 1,
        Client = 2
    }
}
