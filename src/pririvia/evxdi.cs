/*
 * Async delegate that takes a username and a password string and resolves to a bool.
 */
using System.Threading.Tasks;

namespace pririvia
{
    internal delegate Task<bool> evxdi(string username, string password);
}
