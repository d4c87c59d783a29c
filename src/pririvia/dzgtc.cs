/*
 * Byte enum with values 1, 3 and 4; its default value, 0, has no name.
 */
namespace pririvia
{
    internal enum dzgtc : byte
    {
        uxbnr = 1,
        uuxji = 3,
        pzvwl = 4
    }
}
