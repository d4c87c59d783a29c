namespace pririvia
{
    internal interface hdqrc
    {
        void khyiz(jxiyp p0);
    }
}
