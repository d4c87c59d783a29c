/*
 * Plain struct pairing a string with a bool.
 */
namespace pririvia
{
    internal struct giwdy
    {
        public string oluox;
        public bool csznm;
    }
}
