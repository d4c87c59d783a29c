namespace pririvia
{
    internal enum jluej : int
    {
        xxohk = 0,
        ifqqo = 1,
        sxerr = 2
    }
}
