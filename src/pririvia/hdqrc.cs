/*
 * Contract with one void method whose only argument is a PacketStream.
 */
namespace pririvia
{
    internal interface hdqrc
    {
        void khyiz(PacketStream p0);
    }
}
