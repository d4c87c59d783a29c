/*
 * Supplies a byte array from a single parameterless method.
 */
namespace pririvia
{
    internal interface fnboo
    {
        byte[] qzvks();
    }
}
