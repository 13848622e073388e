/*
 * Builds fullPath relative to basePath with Uri.MakeRelativeUri and returns it with backslashes,
 * optionally refusing results that climb out of basePath.
 */
using System;

namespace Quaneno.QCode.Utils
{
    internal class NYPath
    {
        public static String GetRelativePath(String fullPath, String basePath, bool limitSubfolder = false)
        {
            // The trailing backslash makes the base a folder URI, so its last segment stays part
            // of the base.
            if (!basePath.EndsWith("\\"))
            {
                basePath += "\\";
            }

            Uri full = new Uri(fullPath);
            Uri bas = new Uri(basePath);

            // Unescaping turns sequences such as %20 back into spaces.
            var value = Uri.UnescapeDataString(bas.MakeRelativeUri(full).ToString()).Replace("/", "\\");

            if (value.Contains("..\\") & limitSubfolder)
            {
                throw new ApplicationException("path must be under basePath!");
            }

            return value;
        }
    }
}
