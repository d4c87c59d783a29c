/*
 * Wraps a FileSystemItem under its own name and path, which can differ from the wrapped item's,
 * together with an optional link target. Size, type flags and timestamps are read from the wrapped
 * item on each access.
 */
using System;
using Rebex.IO;

namespace pririvia
{
    /// <summary>
    /// Class that encapsulated Rebex.IO.FileSystemItem objects
    /// </summary>
    internal class WrappedFileSystemItem : FileSystemItem
    {
        private FileSystemItem _item;

        private string _name;

        private string _path;

        private FileSystemItem _linkTarget;

        public FileSystemItem Item => _item;

        public bool IsNativeItem => _item is umbch;

        public FileSystemItem LinkTarget
        {
            get
            {
                return _linkTarget;
            }
            set
            {
                _linkTarget = value;
            }
        }

        public override string Name => _name;

        public override string Path => _path;

        /// <summary>
        /// Assigning LinkTarget makes the item report itself as a link even when the wrapped item
        /// is not one.
        /// </summary>
        public override bool IsLink => _item.IsLink || LinkTarget != null;

        public override long Length => _item.Length;

        public override bool IsFile => _item.IsFile;

        public override bool IsDirectory => _item.IsDirectory;

        /// <summary>
        /// The name and full path are taken from the LocalItem itself.
        /// </summary>
        public WrappedFileSystemItem(Rebex.IO.LocalItem item)
            : this((FileSystemItem)item, item.Name, item.FullPath)
        {
        }

        public WrappedFileSystemItem(FileSystemItem item, string name, string path)
        {
            _item = item;
            _name = name;
            _path = path;
        }

        public static WrappedFileSystemItem FromPath(string path)
        {
            // The same string serves as both name and path, so Name here is the whole path rather
            // than its last segment.
            return new WrappedFileSystemItem((FileSystemItem)umbch.qyzyh(path, path), path, path);
        }

        protected override DateTime? GetLastWriteTime()
        {
            return _item.LastWriteTime;
        }

        protected override DateTime? GetLastAccessTime()
        {
            return _item.LastAccessTime;
        }

        protected override DateTime? GetCreationTime()
        {
            return _item.CreationTime;
        }

        public override string ToString()
        {
            return _path;
        }
    }
}
