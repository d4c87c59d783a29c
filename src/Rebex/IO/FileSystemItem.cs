using System;

namespace Rebex.IO
{
	/// <summary>
	/// An item of a file system: a file, a directory or a link, with its name, path, length and times.
	/// </summary>
	internal abstract class FileSystemItem
	{
		/// <summary>
		/// Gets the name of the item.
		/// </summary>
		public abstract string Name { get; }

		/// <summary>
		/// Gets the path of the item.
		/// </summary>
		public abstract string Path { get; }

		/// <summary>
		/// Gets the length of a file in bytes.
		/// </summary>
		public abstract long Length { get; }

		/// <summary>
		/// Gets whether the item is a file.
		/// </summary>
		public abstract bool IsFile { get; }

		/// <summary>
		/// Gets whether the item is a directory.
		/// </summary>
		public abstract bool IsDirectory { get; }

		/// <summary>
		/// Gets whether the item is a link.
		/// </summary>
		public abstract bool IsLink { get; }

		/// <summary>
		/// Gets the creation time, or null when it is not known.
		/// </summary>
		public DateTime? CreationTime
		{
			get { return this.GetCreationTime(); }
		}

		/// <summary>
		/// Gets the last access time, or null when it is not known.
		/// </summary>
		public DateTime? LastAccessTime
		{
			get { return this.GetLastAccessTime(); }
		}

		/// <summary>
		/// Gets the last write time, or null when it is not known.
		/// </summary>
		public DateTime? LastWriteTime
		{
			get { return this.GetLastWriteTime(); }
		}

		/// <summary>
		/// Returns the creation time, or null when it is not known.
		/// </summary>
		protected abstract DateTime? GetCreationTime();

		/// <summary>
		/// Returns the last access time, or null when it is not known.
		/// </summary>
		protected abstract DateTime? GetLastAccessTime();

		/// <summary>
		/// Returns the last write time, or null when it is not known.
		/// </summary>
		protected abstract DateTime? GetLastWriteTime();
	}
}
