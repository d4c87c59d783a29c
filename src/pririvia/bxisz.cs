using System;
using System.Collections.Generic;
using System.IO.Enumeration;
using Rebex.IO;

namespace pririvia
{
	/// <summary>
	/// A set of file-system items given by a path and a <see cref="TraversalMode"/>: the path names a
	/// base directory and, in its last segment, a mask that may hold the wildcards '*' and '?'. A path
	/// that ends with a separator or a "." or ".." segment names the base directory alone, with the mask "*".
	/// </summary>
	internal class bxisz
	{
		private readonly string basePath;

		private readonly string mask;

		private readonly TraversalMode mode;

		private readonly char[] separators;

		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		/// <param name="path">The path, with a mask in its last segment.</param>
		/// <param name="mode">How the path selects items.</param>
		/// <param name="separators">The directory separators; the first is the preferred one.</param>
		/// <exception cref="ArgumentException">The path has wildcards before its last segment, or names a directory in a file-matching mode.</exception>
		public bxisz(string path, TraversalMode mode, char[] separators)
		{
			if (string.IsNullOrEmpty(path))
				throw new ArgumentException("Path cannot be empty.", "path");
			qocoi.kyypm(path, mode, separators, "path");

			bool endsWithSeparator, endsWithDots;
			string normalized = InternalExtensions.NormalizeSeparators(path, separators, true, out endsWithSeparator, out endsWithDots);
			if (endsWithSeparator || endsWithDots)
			{
				this.basePath = normalized;
				this.mask = "*";
			}
			else
			{
				int last = StringUtil.LastIndexOfAny(normalized, separators);
				this.basePath = normalized.Substring(0, last + 1);
				this.mask = normalized.Substring(last + 1);
			}
			if (this.basePath.Length > 0 && !InternalExtensions.EndsWithSeparator(this.basePath, separators))
				this.basePath += separators[0];

			this.mode = mode;
			this.separators = separators;
		}

		/// <summary>
		/// Determines whether the item at the path belongs to the set, or for
		/// <see cref="FileSetMatchMode.TraverseDirectory"/>, whether the directory may hold items of the set.
		/// </summary>
		public bool dwvbw(string path, char[] separators, FileSetMatchMode matchMode)
		{
			StringComparison comparison = ArgumentChecks.tvafg ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
			string normalized = path;
			for (int i = 1; i < separators.Length; i++)
				normalized = normalized.Replace(separators[i], separators[0]);
			string baseDirectory = this.basePath.TrimEnd(separators[0]);
			if (!normalized.StartsWith(baseDirectory, comparison))
				return false;
			string relative = normalized.Substring(baseDirectory.Length);
			if (relative.Length > 0 && baseDirectory.Length > 0 && relative[0] != separators[0])
				return false;

			string[] segments = relative.Split(separators[0], StringSplitOptions.RemoveEmptyEntries);
			if (segments.Length == 0)
				return matchMode == FileSetMatchMode.TraverseDirectory;

			switch (matchMode)
			{
				case FileSetMatchMode.MatchFile:
					switch (this.mode)
					{
						case TraversalMode.Recursive:
							return this.MatchesMask(segments[0]);
						case TraversalMode.MatchFilesDeep:
							return this.MatchesMask(segments[segments.Length - 1]);
						default:
							return segments.Length == 1 && this.MatchesMask(segments[0]);
					}
				case FileSetMatchMode.MatchDirectory:
					switch (this.mode)
					{
						case TraversalMode.Recursive:
							return this.MatchesMask(segments[0]);
						case TraversalMode.NonRecursive:
							return segments.Length == 1 && this.MatchesMask(segments[0]);
						default:
							return false;
					}
				default:
					switch (this.mode)
					{
						case TraversalMode.Recursive:
							return this.MatchesMask(segments[0]);
						case TraversalMode.MatchFilesDeep:
							return true;
						default:
							return false;
					}
			}
		}

		/// <summary>
		/// Walks the local directory tree under the base directory and returns the items of the set,
		/// each directory before its content; links to directories are followed until they repeat.
		/// </summary>
		/// <exception cref="FilesystemException">The base directory does not exist.</exception>
		public IEnumerable<WrappedFileSystemItem> Traverse()
		{
			var root = new LocalItem(this.basePath.Length == 0 ? "." : this.basePath);
			if (!root.IsDirectory)
				throw new FilesystemException(FilesystemExceptionStatus.PathNotFound, "Directory not found.");

			var pending = new Stack<TraversalEntry>();
			pending.Push(new TraversalEntry(new WrappedFileSystemItem(root, root.Name, this.basePath), this, null));
			while (pending.Count > 0)
			{
				TraversalEntry entry = pending.Pop();
				WrappedFileSystemItem item = entry.Item;
				if (entry.Depth > 0 && entry.Matches(this.separators, item.IsDirectory ? FileSetMatchMode.MatchDirectory : FileSetMatchMode.MatchFile))
					yield return item;
				entry.IsProcessed = true;

				if (!item.IsDirectory || !entry.Matches(this.separators, FileSetMatchMode.TraverseDirectory))
					continue;
				if (entry.LinkChain != null && entry.HasRepeatedLinkCycle(this.separators))
					continue;

				var children = new List<LocalItem>(((LocalItem)item.Item).GetItems());
				children.Sort((a, b) => string.CompareOrdinal(b.Name, a.Name));
				foreach (LocalItem child in children)
				{
					string childPath = item.Path.Length == 0 || InternalExtensions.EndsWithSeparator(item.Path, this.separators) ? item.Path + child.Name : item.Path + this.separators[0] + child.Name;
					string linkChain = entry.LinkChain != null ? entry.LinkChain + this.separators[0] + child.Name : null;
					var childEntry = new TraversalEntry(new WrappedFileSystemItem(child, child.Name, childPath), this, linkChain);
					childEntry.UpdateItem(childEntry.Item);
					childEntry.Depth = entry.Depth + 1;
					pending.Push(childEntry);
				}
				entry.IsRetrieved = true;
			}
		}

		private bool MatchesMask(string name)
		{
			return FileSystemName.MatchesSimpleExpression(this.mask, name, ArgumentChecks.tvafg);
		}
	}
}
