/*
 * Resolves a missing path by assuming it was written for another Program Files location. An
 * existing path is returned unchanged. Otherwise, everything after the first "Program Files"
 * segment is re-rooted under this machine's Program Files folder, and the result is used only if
 * it exists; if not, the original path is returned. For example, a missing D:\Program
 * Files\App\bin\x.dll with a local folder of C:\Program Files becomes C:\Program
 * Files\App\bin\x.dll when that file is present.
 */
using System;
using System.IO;

namespace Agilent.B1500.InterOpModels
{
    public static class PathAnalogy
    {
        static PathAnalogy()
        {
            separators = new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
        }

        public static string Reinterpret(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException();
            }
            else if (!Exists(path))
            {
                return PresumeRoot(path, ProgramFiles, Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles));
            }
            else
            {
                return path;
            }
        }

        private static string PresumeRoot(string path, string mark, string root)
        {
            string presumedPath = ReplaceRoot(path, mark, root);
            if (!Exists(presumedPath))
            {
                return path;
            }
            else
            {
                return presumedPath;
            }
        }
        private static string ReplaceRoot(string path, string mark, string root)
        {
            // IndexOf with a string is case-sensitive and uses the current culture; only the first
            // occurrence is used. In the example above it returns 3.
            int marked = path.IndexOf(mark);
            if (marked < 0)
            {
                return path;
            }
            else
            {
                return Path.Combine(root, GetBranchAfter(path, marked));
            }
        }

        private static string GetBranchAfter(string path, int marked)
        {
            // The primary separator is searched for first, and the alternate is tried only when no
            // primary separator follows the mark. In the example, the first backslash after index
            // 3 is at 16, so the branch is App\bin\x.dll.
            for (int i = 0; i < separators.Length; i++)
            {
                int start = path.IndexOf(separators[i], marked);
                if (0 <= start)
                {
                    return path.Substring(start + 1);
                }
            }
            // When no separator follows the mark, the branch is empty and Path.Combine returns the
            // root itself.
            return string.Empty;
        }

        private static bool Exists(string path)
        {
            return File.Exists(path) || Directory.Exists(path);
        }

        private const string ProgramFiles = "Program Files";

        private static readonly char[] separators;
    }
}
