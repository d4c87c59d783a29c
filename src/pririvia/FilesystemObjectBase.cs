/*
 * Holds an access-mode value given at construction and throws a FilesystemException with a read or
 * write fault status when the matching flag bit is not set. The static checks let callers test a
 * mode value without an instance.
 */
using Rebex.IO;

namespace pririvia
{
    /// <summary>
    /// Provides access mode checks for the filesystem objects.
    /// </summary>
    internal abstract class FilesystemObjectBase
    {
        private tglba _access;

        protected FilesystemObjectBase(tglba access)
        {
            _access = access;
        }

        public void CheckCanRead()
        {
            CheckReadAccess(_access);
        }

        public void CheckCanWrite()
        {
            CheckWriteAccess(_access);
        }

        public static void CheckReadAccess(tglba access)
        {
            // The test is bitwise, so a mode that combines both flags passes both checks.
            if ((access & tglba.wajpc) == 0)
            {
                throw new FilesystemException(FilesystemExceptionStatus.ReadFault, "File not open for reading.");
            }
        }

        public static void CheckWriteAccess(tglba access)
        {
            if ((access & tglba.sohyl) == 0)
            {
                throw new FilesystemException(FilesystemExceptionStatus.WriteFault, "File not open for writing.");
            }
        }
    }
}
