namespace pririvia
{
    internal interface vsuhi : zwbbw, ewwmx
    {
    }
}
