/*
 * Returns an async function from string to nullable bool and outputs a string-keyed dictionary.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace pririvia
{
    internal interface hfama
    {
        System.Func<string, Task<bool?>> epeud(out IDictionary<string, object> p0);
    }
}
