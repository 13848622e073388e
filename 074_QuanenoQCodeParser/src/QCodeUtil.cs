using System;
using System.IO;

namespace Quaneno.QCode.Parser
{
    /// <summary>
    /// File name helpers for the paths written in a script, which are relative to the script's
    /// folder.
    /// </summary>
    public static class QCodeUtil
    {
        /// <summary>
        /// Joins a path from the script with its folder; a rooted path is kept as it is.
        /// </summary>
        public static string GetFullFilePath(string workingDirectory, string path)
        {
            path = path.Trim().Trim('"');
            if (Path.IsPathRooted(path) || string.IsNullOrEmpty(workingDirectory))
            {
                return Path.GetFullPath(path);
            }
            return Path.GetFullPath(Path.Combine(workingDirectory, path));
        }

        /// <summary>
        /// Gives path relative to directory, as the script writes it; a path on another root, or
        /// any path when directory is empty, comes back whole.
        /// </summary>
        public static string GetRelativeFilePath(string path, string directory)
        {
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(directory))
            {
                return path;
            }
            var full = Path.GetFullPath(path);
            var dir = Path.GetFullPath(directory);
            if (!dir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                dir += Path.DirectorySeparatorChar;
            }
            var fromUri = new Uri(dir);
            var toUri = new Uri(full);
            if (fromUri.Scheme != toUri.Scheme || !string.Equals(Path.GetPathRoot(dir), Path.GetPathRoot(full), StringComparison.OrdinalIgnoreCase))
            {
                return full;
            }
            var relative = Uri.UnescapeDataString(fromUri.MakeRelativeUri(toUri).ToString());
            return relative.Replace('/', Path.DirectorySeparatorChar);
        }
    }
}
