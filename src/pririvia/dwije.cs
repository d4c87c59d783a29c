/*
 * Defines two SshOptions values taken from raw bits 21 and 22.
 */
using Rebex.Net;

namespace pririvia
{
    internal static class dwije
    {
        public const SshOptions bcxxh = (SshOptions)2097152;
        public const SshOptions qgaea = (SshOptions)4194304;
    }
}
