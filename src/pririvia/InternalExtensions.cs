/*
 * Stateless helpers for batch operations. Three switch-based converters map a dokbk step to the
 * public traversal, delete and transfer state enums. String routines handle separators, drive
 * prefixes, trailing dot segments and wildcards. The path helpers take the separator set from the
 * caller and treat the first separator as preferred, and DenotesDirectory builds on
 * NormalizeSeparators.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using Rebex.IO;

namespace pririvia
{
    /// <summary>
    /// Helper methods for batch operation states and path handling.
    /// </summary>
    internal static class InternalExtensions
    {
        /// <summary>
        /// Converts batch operation step to traversing state.
        /// </summary>
        public static TraversingState ToTraversingState(dokbk step)
        {
            switch (step)
            {
                // In all three converters the default step maps to the target enum's default. Any
                // step without a case throws ArgumentException, so each converter accepts only its
                // own subset of steps.
                case default(dokbk):
                    return default(TraversingState);
                case dokbk.yitcf:
                    return TraversingState.HierarchyRetrieving;
                case dokbk.uiaqe:
                    return TraversingState.HierarchyRetrieved;
                case dokbk.ijyvj:
                    return TraversingState.DirectoryRetrieving;
                case dokbk.obiqc:
                    return TraversingState.DirectoryRetrieved;
                default:
                    throw new ArgumentException("Invalid BatchOperationStep to convert.", "step");
            }
        }

        /// <summary>
        /// Converts batch operation step to progress state.
        /// </summary>
        public static DeleteProgressState ToDeleteProgressState(dokbk step)
        {
            switch (step)
            {
                case default(dokbk):
                    return default(DeleteProgressState);
                // fnzov, dmtba and wabns are also accepted by ToTransferProgressState, where they
                // map to the matching transfer states instead.
                case dokbk.fnzov:
                    return DeleteProgressState.FileDeleting;
                case dokbk.dmtba:
                    return DeleteProgressState.DirectoryProcessing;
                case dokbk.rcsbc:
                    return DeleteProgressState.FileDeleted;
                case dokbk.sjpsr:
                    return DeleteProgressState.DirectoryDeleted;
                case dokbk.wabns:
                    return DeleteProgressState.DeleteCompleted;
                default:
                    throw new ArgumentException("Invalid BatchOperationStep to convert.", "step");
            }
        }

        /// <summary>
        /// Converts batch operation step to progress state.
        /// </summary>
        public static TransferProgressState ToTransferProgressState(dokbk step)
        {
            switch (step)
            {
                case default(dokbk):
                    return default(TransferProgressState);
                case dokbk.fnzov:
                    return TransferProgressState.FileTransferring;
                case dokbk.ujqzh:
                    return TransferProgressState.FileTransferred;
                case dokbk.dmtba:
                    return TransferProgressState.DirectoryProcessing;
                case dokbk.pnlcy:
                    return TransferProgressState.DataBlockProcessed;
                case dokbk.wabns:
                    return TransferProgressState.TransferCompleted;
                default:
                    throw new ArgumentException("Invalid BatchOperationStep to convert.", "step");
            }
        }

        /// <summary>
        /// Replaces all occurences of 'search' by 'replace' iteratively until there is no occurence of 'search'.
        /// </summary>
        public static string ReplaceAll(string text, string search, string replace)
        {
            // Replace is repeated until a pass leaves the length unchanged, which handles runs
            // that a single pass only shortens. Example: "a///b" with "//" to "/" gives "a//b",
            // then "a/b", and the next pass keeps length 3, so "a/b" is returned.
            for (string replaced = text.Replace(search, replace); replaced.Length != text.Length; replaced = text.Replace(search, replace))
            {
                text = replaced;
            }
            return text;
        }

        /// <summary>
        /// Determines whether path begins with directory separator character.
        /// </summary>
        public static bool StartsWithSeparator(string path, params char[] separators)
        {
            // An empty path has no character to test, so it is reported as not starting, or below
            // not ending, with a separator.
            if (path.Length == 0)
            {
                return false;
            }
            return IsSeparatorAt(path, 0, separators);
        }

        /// <summary>
        /// Determines whether path ends with directory separator character.
        /// </summary>
        public static bool EndsWithSeparator(string path, params char[] separators)
        {
            if (path.Length == 0)
            {
                return false;
            }
            return IsSeparatorAt(path, path.Length - 1, separators);
        }

        public static bool IsSeparatorAt(string path, int index, params char[] separators)
        {
            // There is no bounds check, so callers must pass an index inside the path.
            return Array.IndexOf(separators, path[index]) >= 0;
        }

        /// <summary>
        /// Determines whether string starts with drive specifier (ex: "C:").
        /// </summary>
        public static bool StartsWithDriveSpecifier(string path)
        {
            // A letter followed by ArgumentChecks.llvtu counts only while ArgumentChecks.tvafg is true; otherwise no
            // path has a drive specifier.
            if (ArgumentChecks.tvafg && path.Length >= 2 && path[1] == ArgumentChecks.llvtu)
            {
                return char.IsLetter(path[0]);
            }
            return false;
        }

        /// <summary>
        /// Converts alternative separators to preferred separator. Optionally resolves drive relative paths.
        /// Reports whether the path ends with a separator or with a "." or ".." segment.
        /// </summary>
        public static string NormalizeSeparators(string path, char[] separators, bool resolveDriveRelative, out bool endsWithSeparator, out bool endsWithDots)
        {
            // Both separators and path must be non-empty, because the first separator is the
            // preferred one and the last character of path is read below.
            char c = separators[0];
            int num = 1;
            while (num < separators.Length)
            {
                path = path.Replace(separators[num], c);
                num++;
            }
            if (resolveDriveRelative && StartsWithDriveSpecifier(path))
            {
                // A bare two-character drive is replaced by nqsfk.xwqry(path). A drive followed by
                // something other than a separator has nqsfk.xwqry applied to its first two
                // characters, with the rest joined on by Path.Combine.
                if (path.Length == 2)
                {
                    path = nqsfk.xwqry(path);
                }
                else if (path[2] != c)
                {
                    path = Path.Combine(nqsfk.xwqry(path.Substring(0, 2)), path.Remove(0, 2));
                }
            }
            // This is checked on the normalized path before trimming, so "dir/" with '/' preferred
            // reports true.
            endsWithSeparator = path[path.Length - 1] == c;
            string text = path.Trim(c);
            // Separators are trimmed from both ends before the last segment is compared. "a/b/.."
            // ends with "/.." and gives true, while "a/b.." gives false because no separator
            // precedes the dots. A path of only separators trims to empty and gives false.
            switch (text.Length)
            {
                case 0:
                    endsWithDots = false;
                    break;
                case 1:
                    endsWithDots = text[0] == '.';
                    break;
                case 2:
                    endsWithDots = text.Equals("..", StringComparison.Ordinal);
                    break;
                default:
                    endsWithDots = text.EndsWith(c + ".", StringComparison.Ordinal) || text.EndsWith(c + "..", StringComparison.Ordinal);
                    break;
            }
            return path;
        }

        public static bool DenotesDirectory(string path, char[] separators)
        {
            // Drive-relative resolution is skipped and the normalized path is discarded, since
            // only the two flags matter. So "a/.." and "a/" denote directories but "a/b" does not.
            NormalizeSeparators(path, separators, false, out var endsWithSeparator, out var endsWithDots);
            return endsWithSeparator || endsWithDots;
        }

        public static bool HasWildcardInDirectoryPart(string path, char[] separators)
        {
            int num = path.IndexOfAny(ArgumentChecks.uiowz);
            int num2 = StringUtil.LastIndexOfAny(path, separators);
            // True only when a character from ArgumentChecks.uiowz occurs and lies before the index
            // returned by StringUtil.LastIndexOfAny.
            return num >= 0 && num < num2;
        }
    }
}
