/*
 * Pairs a byte length with a start offset; the offset cannot change after construction, while the
 * length can be reassigned.
 */
namespace Rebex.Net.Tls13
{
    internal class DataRange
    {
        public DataRange(MessageLength length, Offset offset)
        {
            Length = length;
            Offset = offset;
        }

        public Offset Offset
        {
            get;
            private set;
        }

        public MessageLength Length
        {
            get;
            // The public setter lets callers change the length in place.
            set;
        }
    }
}
