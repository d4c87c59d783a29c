/*
 * A minimal FileSystemItem that holds only a path, a name, a length and a file-or-directory flag,
 * created through two static factories rather than the private constructor. Files get a
 * caller-given length that egwyq can replace later, while directories always start at zero.
 * Timestamps are always null and the item is never a link.
 */
using System;
using Rebex.IO;
using System.IO;

namespace pririvia
{
    internal class umbch : FileSystemItem
    {
        private string itemPath;
        private string itemName;
        private long itemLength;

        private bool isFile;

        private umbch(bool file, string path, string name, long length)
        {
            this.itemPath = path;
            this.itemName = name;
            this.itemLength = length;
            this.isFile = file;
        }

        public static umbch lpheg(string path, string name, long length)
        {
            return new umbch(true, path, name, length);
        }

        public static umbch qyzyh(string path, string name)
        {
            return new umbch(false, path, name, 0L);
        }

        /// <summary>
        /// Lets the length be set after creation; mgkjt.cvawg uses it to store a seekable stream's
        /// length.
        /// </summary>
        public void egwyq(long length)
        {
            this.itemLength = length;
        }

        public override string Name
        {
            get { return this.itemName; }
        }

        public override string Path
        {
            get { return this.itemPath; }
        }

        public override long Length
        {
            get { return this.itemLength; }
        }

        protected override DateTime? GetLastWriteTime()
        {
            return null;
        }

        protected override DateTime? GetLastAccessTime()
        {
            return null;
        }

        protected override DateTime? GetCreationTime()
        {
            return null;
        }

        public override bool IsFile
        {
            get { return this.isFile; }
        }

        /// <summary>
        /// Always the opposite of IsFile, so exactly one of the two is true.
        /// </summary>
        public override bool IsDirectory
        {
            get { return !this.isFile; }
        }

        public override bool IsLink
        {
            get { return false; }
        }
    }
}
