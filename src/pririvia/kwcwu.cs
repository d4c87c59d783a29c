/*
 * Contract exposing one read-only property of type mncfr.
 */
namespace pririvia
{
    internal interface kwcwu
    {
        mncfr jkwlm
        {
            get; 
        }

    }
}
