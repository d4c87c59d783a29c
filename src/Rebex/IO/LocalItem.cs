using System;
using System.Collections.Generic;
using System.IO;

namespace Rebex.IO
{
	/// <summary>
	/// An item of the local disk, read through System.IO when the item is created.
	/// </summary>
	internal class LocalItem : FileSystemItem
	{
		private readonly string path;

		private readonly FileSystemInfo info;

		/// <summary>
		/// Initializes a new instance for the file or directory at the path.
		/// </summary>
		/// <param name="path">The path of the item.</param>
		public LocalItem(string path)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			this.path = path;
			if (Directory.Exists(path))
				this.info = new DirectoryInfo(path);
			else
				this.info = new FileInfo(path);
		}

		private LocalItem(FileSystemInfo info)
		{
			this.path = info.FullName;
			this.info = info;
		}

		public override string Name
		{
			get { return this.info.Name; }
		}

		public override string Path
		{
			get { return this.path; }
		}

		/// <summary>
		/// Gets the full path of the item.
		/// </summary>
		public string FullPath
		{
			get { return this.info.FullName; }
		}

		/// <summary>
		/// Gets the length of a file; 0 for a directory or an item that does not exist.
		/// </summary>
		public override long Length
		{
			get { return this.IsFile ? ((FileInfo)this.info).Length : 0; }
		}

		public override bool IsFile
		{
			get { return this.info is FileInfo && this.info.Exists; }
		}

		public override bool IsDirectory
		{
			get { return this.info is DirectoryInfo && this.info.Exists; }
		}

		public override bool IsLink
		{
			get { return this.info.LinkTarget != null; }
		}

		/// <summary>
		/// Returns the items of the directory.
		/// </summary>
		public IEnumerable<LocalItem> GetItems()
		{
			var directory = this.info as DirectoryInfo;
			if (directory == null || !directory.Exists)
				throw new FilesystemException(FilesystemExceptionStatus.PathNotFound, "Directory not found.");

			foreach (FileSystemInfo item in directory.EnumerateFileSystemInfos())
				yield return new LocalItem(item);
		}

		protected override DateTime? GetCreationTime()
		{
			return this.info.Exists ? this.info.CreationTime : (DateTime?)null;
		}

		protected override DateTime? GetLastAccessTime()
		{
			return this.info.Exists ? this.info.LastAccessTime : (DateTime?)null;
		}

		protected override DateTime? GetLastWriteTime()
		{
			return this.info.Exists ? this.info.LastWriteTime : (DateTime?)null;
		}
	}
}
