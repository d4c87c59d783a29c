/*
 * Two void methods, one taking a bool and one taking an mtcmg.
 */
namespace pririvia
{
    internal interface hkkir
    {
        void ofajn(bool p0);
        void nohqn(mtcmg p0);
    }
}
