/*
 * Exposes a value as a uwjic<byte> vector, along with its long Length and its carrier and null
 * flags.
 */
namespace pririvia
{
    internal interface bvoun
    {
        uwjic<byte> ToVector();
        bool IsCarrier
        {
            get;
        }
        long Length
        {
            get;
        }
        bool IsNull
        {
            get;
        }

    }
}
