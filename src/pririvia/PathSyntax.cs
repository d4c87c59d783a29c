/*
 * Describes one path syntax, Windows-like or Unix-like, by its separator characters, drive and UNC
 * support, invalid characters and case rule, and applies it to path strings. IsRooted decides
 * whether a path starts at a root. Combine uses it to pick the root, splits both inputs on either
 * separator, collapses empty, "." and ".." segments and joins the result with the primary
 * separator. All settings are fixed in the constructor because every setter is private.
 */
using System;
using Rebex.IO;

namespace pririvia
{
    // PATH UTILITY CLASS
    // * Windows and Unix path syntax is supported.
    internal class PathSyntax
    {
        private readonly char[] invalidChars;
        /// <summary>
        /// Built once from Separator and AltSeparator and used by every split and separator search,
        /// so both characters count as separators everywhere.
        /// </summary>
        private readonly char[] separators;
        private char separator;
        private char altSeparator;
        private char volumeSeparator;
        private bool hasDrives;
        private bool hasUnc;
        private bool caseSensitive;

        public PathSyntax(char separator, char altSeparator, char volumeSeparator, bool hasDrives, bool hasUnc, char[] invalidChars, bool caseSensitive)
        {
            this.Separator = separator;
            this.AltSeparator = altSeparator;
            this.VolumeSeparator = volumeSeparator;
            this.HasDrives = hasDrives;
            this.HasUnc = hasUnc;
            this.CaseSensitive = caseSensitive;

            this.invalidChars = invalidChars;
            this.separators = new char[] { Separator, AltSeparator };
        }

        public char Separator
        {
            get { return separator; }
            private set { separator = value; }
        }

        public char AltSeparator
        {
            get { return altSeparator; }
            private set { altSeparator = value; }
        }

        public char VolumeSeparator
        {
            get { return volumeSeparator; }
            private set { volumeSeparator = value; }
        }

        public bool HasDrives
        {
            get { return hasDrives; }
            private set { hasDrives = value; }
        }

        public bool HasUnc
        {
            get { return hasUnc; }
            private set { hasUnc = value; }
        }

        public bool CaseSensitive
        {
            get { return caseSensitive; }
            private set { caseSensitive = value; }
        }

        /// <summary>
        /// Returns the stored array itself, so a caller that changes it also changes what
        /// HasInvalidChars rejects.
        /// </summary>
        public char[] GetInvalidChars()
        {
            return invalidChars;
        }

        public bool HasInvalidChars(string path)
        {
            if (path == null)
                throw new ArgumentNullException("path");

            if (path.IndexOfAny(invalidChars) >= 0)
                return true;

            return false;
        }

        /// <summary>
        /// Any occurrence of a volume separator counts, not only one after a drive letter: with ':'
        /// as volume separator, both "C:\x" and "a:b" are rooted. Null and empty paths are never
        /// rooted.
        /// </summary>
        public bool IsRooted(string path)
        {
            if (path == null)
                return false;

            if (path.Length == 0)
                return false;

            // starts with '/'  or  starts with directory separator
            if (path[0] == Separator || path[0] == AltSeparator)
                return true;

            // volume separator is not a directory separator and path contains it
            if (volumeSeparator != Separator && volumeSeparator != AltSeparator && path.IndexOf(volumeSeparator) >= 0)
                return true;

            return false;
        }

        public string GetFileName(string path)
        {
            if (path == null)
                throw new ArgumentNullException("path");

            // find last occurence of directory separator ('/' or '\\')
            int pos = path.LastIndexOfAny(separators);

            // whole path is filename
            if (pos < 0)
                return path;

            // Step past the separator; if it was the last character the path names a directory, so
            // "a/b/" gives "." while "a/b" gives "b". A path without separators, even an empty
            // one, is returned whole.
            pos += 1;

            // path points at directory
            if (pos == path.Length)
                return ".";

            // extract filename from path
            return path.Substring(pos);
        }

        public string Combine(string path, string relativePath)
        {
            if (path == null)
                throw new ArgumentNullException("path");

            if (relativePath == null)
                throw new ArgumentNullException("relativePath");

            if (HasInvalidChars(path))
                throw new FilesystemException(FilesystemExceptionStatus.InvalidPath, "Path contains invalid characters.");

            if (HasInvalidChars(relativePath))
                throw new FilesystemException(FilesystemExceptionStatus.InvalidPath, "Path contains invalid characters.");

            // path components (root first when rooted)
            frkks<string, SharedArrayPoolAllocator<string>> components = tjbqw.eoibk<string>(8);

            bool keepFirst;
            // A rooted relativePath replaces path entirely. Its text up to the first separator
            // becomes the root, and the rest is split as if it were path, so "C:\x\..\y" yields
            // root "C:" and rest "x\..\y". relativePath is set to null so that it is not split a
            // second time.
            if (IsRooted(relativePath))
            {
                // relativePath is rooted
                int pos = relativePath.IndexOfAny(separators);
                // A rooted path with no separator, such as "C:x", has no root component to cut off
                // and is rejected.
                if (pos < 0)
                    throw new FilesystemException(FilesystemExceptionStatus.InvalidPath, "Invalid relative path.");

                string scheme = relativePath.Substring(0, pos);
                path = relativePath.Substring(pos + 1);
                relativePath = null;

                components.iqvzq(scheme);
                keepFirst = true;
            }
            else if (IsRooted(path))
            {
                // path is rooted - extract its root component
                int pos = path.IndexOfAny(separators);
                if (pos < 0)
                    throw new FilesystemException(FilesystemExceptionStatus.InvalidPath);

                string scheme = path.Substring(0, pos);
                path = path.Substring(pos + 1);
                components.iqvzq(scheme);
                keepFirst = true;
            }
            else
            {
                // keepFirst marks that index 0 holds the root, so the normalizing loop starts
                // after it and ".." can never remove it.
                keepFirst = false;
            }

            // split remaining part of path
            if (path.Length > 0)
                components.gqfsn((ArraySlice<string>)path.Split(separators));

            // split relativePath
            if (relativePath != null && relativePath.Length > 0)
                components.gqfsn((ArraySlice<string>)relativePath.Split(separators));

            // normalize path components (remove empty, expand . and ..)
            for (int i = keepFirst ? 1 : 0; i < components.suwkg; i++)
            {
                // Each removal steps i back by the number of entries removed, so the element that
                // moves into position i is examined next. With '/' as separator, Combine("/a/b",
                // "../c") yields "", "a", "b", "..", "c"; the ".." at index 3 removes "b" with it,
                // leaving "", "a", "c", joined to "/a/c".
                switch (components[i])
                {
                    case "":
                    case ".":
                        components.ibiuu(i);
                        i--;
                        break;
                    case "..":
                        if (i > (keepFirst ? 1 : 0))
                        {
                            components.kpild(i - 1, 2);
                            i -= 2;
                        }
                        else
                        {
                            // A ".." with only the root before it, or at the very start of a
                            // relative result, is simply dropped, so Combine("", "../x") gives
                            // "x".
                            components.ibiuu(i);
                            i--;
                        }
                        break;
                }
            }

            // When everything cancels out, as in Combine("a", ".."), the result is an empty
            // string.
            if (components.suwkg == 0)
                return "";

            // Only the root is left, as in Combine("/", ".."); string.Join adds no separator
            // around a single element, so this case is handled apart before joining.
            if (components.suwkg == 1 && keepFirst)
                components.iqvzq("");

            // Joins with the primary separator only, so the result uses Separator even where the
            // inputs used AltSeparator.
            return string.Join(separator.ToString(), components.jtupx());
        }

        public string NormalizeSeparators(string path)
        {
            // When both separators are the same character there is nothing to replace, and the
            // path is returned unchanged.
            if (AltSeparator != Separator)
                path = path.Replace(AltSeparator, Separator);

            return path;
        }
    }
}
