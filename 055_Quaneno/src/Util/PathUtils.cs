using System;
using System.IO;

namespace Quaneno.Util
{
    /// <summary>
    /// Path helpers shared by the tools.
    /// </summary>
    public static class PathUtils
    {
        /// <summary>
        /// The path of the target relative to the base directory, e.g. "C:\a\b\c.txt" from
        /// "C:\a" gives "b\c.txt" and from "C:\a\d" gives "..\b\c.txt". A target on another drive
        /// stays absolute.
        /// </summary>
        public static string MakeRelativePath(string targetPath, string basePath)
        {
            string baseDir = Path.GetFullPath(basePath);
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()) && !baseDir.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                baseDir += Path.DirectorySeparatorChar;
            }
            var baseUri = new Uri(baseDir);
            var targetUri = new Uri(Path.GetFullPath(targetPath));
            if (baseUri.Scheme != targetUri.Scheme)
            {
                return targetPath;
            }
            string relative = Uri.UnescapeDataString(baseUri.MakeRelativeUri(targetUri).ToString());
            return relative.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
        }
    }
}
