/*
 * Checks a path argument before a traversal. Wildcard characters from ArgumentChecks.uiowz may appear only
 * after the last separator. In the two file-matching modes, the path also may not end in a
 * separator or in a "." or ".." segment. qxkou uses the separators in ArgumentChecks.zhmcd and kyypm uses
 * the caller's; null or empty paths always pass.
 */
using System;
using Rebex.IO;

namespace pririvia
{
    internal static class qocoi
    {
        public static void qxkou(string path, TraversalMode mode, string paramName)
        {
            qocoi.CheckPath(path, mode, ArgumentChecks.zhmcd, paramName);
        }

        public static void kyypm(string path, TraversalMode mode, char[] separators, string paramName)
        {
            qocoi.CheckPath(path, mode, separators, paramName);
        }

        private static void CheckPath(string path, TraversalMode mode, char[] rsep, string paramName)
        {
            if (string.IsNullOrEmpty(path))
                return;
            int sepNdx = path.IndexOfAny(ArgumentChecks.uiowz);
            if (sepNdx >= 0)
            {
                int lastNdx = StringUtil.LastIndexOfAny(path, rsep);
                if (sepNdx < lastNdx)
                {
                    throw new ArgumentException("Illegal use of wildcards in path.", paramName);
                }
            }


            if (mode == TraversalMode.MatchFilesDeep || mode == TraversalMode.MatchFilesShallow)
            {
                bool isError = false;
                int ndx = path.Length - 1;

                // A trailing separator names a folder, which file-matching modes reject.
                if (Contains<char>(rsep, path[ndx]))
                {
                    isError = true;
                }
                else if (path[ndx] == '.')
                {
                    ndx--;

                    // ndx now points at the character before the final '.'; "." fails, and
                    // two-character "." segments such as ".." or "/." fail while "a." passes.
                    switch (path.Length)
                    {
                        case 1:
                            isError = true;
                            break;
                        case 2:
                            if (path[ndx] == '.' || Contains<char>(rsep, path[ndx]))
                            {
                                isError = true;
                                break;
                            }
                            break;
                        default:
                            // For longer paths, "x/." and "x/.." fail, while "a.." or "ab." pass
                            // because no separator precedes the dots.
                            if (Contains<char>(rsep, path[ndx]))
                            {
                                isError = true;
                            }
                            else if(path[ndx] == '.' && Contains<char>(rsep, path[ndx - 1]))
                            {
                                isError = true;
                            }
                            break;
                    }
                }

                if (isError)
                {
                    throw new ArgumentException("Ambiguous usage of path and mode.", paramName);
                }

            }
        }


        private static bool Contains<T>(T[] array, T value)
        {
            return Array.IndexOf<T>(array, value) >= 0;
        }
    }
}
