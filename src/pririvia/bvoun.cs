namespace pririvia
{
    internal interface bvoun
    {
        uwjic<byte> twvdm();
        bool iqibf
        {
            get;
        }
        long tfnmb
        {
            get;
        }
        bool flxgk
        {
            get;
        }

    }
}
