/*
 * Two void actions and one bool test on a FileSystemItem, plus a bool test on a string.
 */
using Rebex.IO;
using System;

namespace pririvia
{
    internal interface cfnqx
    {
        void jzbcl(FileSystemItem p0);
        void lrkfe(FileSystemItem p0);
        bool rpklb(FileSystemItem p0);
        bool bgica(String p0);
    }
}
