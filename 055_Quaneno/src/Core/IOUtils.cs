using System.IO;
using Quaneno.Util;

namespace Quaneno.Core
{
    /// <summary>
    /// File and directory helpers shared by the tools.
    /// </summary>
    public static class IOUtils
    {
        /// <summary>
        /// Sizes in bytes (or words, as the caller counts), e.g. Size64KB is 65536.
        /// </summary>
        public static class Unit
        {
            public const int Size1KB = 1024;
            public const int Size64KB = 64 * Size1KB;
            public const int Size1MB = Size1KB * Size1KB;
        }

        /// <summary>
        /// The file name with the extension of the file type: "song" and FileType.MP3 give
        /// "song.mp3".
        /// </summary>
        public static string CombineExtension(this string fileName, FileType type)
        {
            return fileName + "." + type.GetFileTypeExtension();
        }

        /// <summary>
        /// Deletes the directory with everything in it; a directory that is missing, in use or
        /// protected is left as it is.
        /// </summary>
        public static void SafeDeleteDirectory(string path)
        {
            try
            {
                if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
            }
            catch (IOException)
            {
            }
            catch (System.UnauthorizedAccessException)
            {
            }
        }

        /// <summary>
        /// Copies the files of the source directory into the destination directory, created when
        /// missing, overwriting files of the same name; with recursive, the subdirectories too.
        /// </summary>
        public static void CopyDirectory(string sourceDir, string destinationDir, bool recursive)
        {
            Directory.CreateDirectory(destinationDir);
            foreach (string file in Directory.GetFiles(sourceDir))
            {
                File.Copy(file, Path.Combine(destinationDir, Path.GetFileName(file)), true);
            }
            if (!recursive)
            {
                return;
            }
            foreach (string directory in Directory.GetDirectories(sourceDir))
            {
                CopyDirectory(directory, Path.Combine(destinationDir, Path.GetFileName(directory)), true);
            }
        }
    }
}
