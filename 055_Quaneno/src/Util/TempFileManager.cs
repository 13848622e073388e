using System;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.Util
{
    /// <summary>
    /// Hands out paths of temporary files and folders under one folder of the tools in the
    /// system's temporary folder, and deletes all it handed out on Cleanup.
    /// </summary>
    public static class TempFileManager
    {
        private static readonly object lockObj = new object();

        private static readonly List<string> paths = new List<string>();

        /// <summary>
        /// The tools' temporary folder, created when missing.
        /// </summary>
        public static string GetTempDirectory()
        {
            string directory = Path.Combine(Path.GetTempPath(), "Quaneno");
            Directory.CreateDirectory(directory);
            return directory;
        }

        /// <summary>
        /// A new, empty folder in the temporary folder.
        /// </summary>
        public static string CreateTempDirectory()
        {
            string directory = Path.Combine(GetTempDirectory(), Path.GetRandomFileName());
            Directory.CreateDirectory(directory);
            Track(directory);
            return directory;
        }

        /// <summary>
        /// The path of a file that does not exist yet in the temporary folder, with the given
        /// extension (without the dot).
        /// </summary>
        public static string RequestTempFilePath(string extension)
        {
            return RequestDirectoryTempFilePath(GetTempDirectory(), extension);
        }

        /// <summary>
        /// The path of a file that does not exist yet in the given folder (created when missing),
        /// with the given extension (without the dot).
        /// </summary>
        public static string RequestDirectoryTempFilePath(string directory, string extension)
        {
            Directory.CreateDirectory(directory);
            string path;
            do
            {
                string name = Path.GetFileNameWithoutExtension(Path.GetRandomFileName());
                path = Path.Combine(directory, string.IsNullOrEmpty(extension) ? name : name + "." + extension.TrimStart('.'));
            }
            while (File.Exists(path) || Directory.Exists(path));
            Track(path);
            return path;
        }

        /// <summary>
        /// Deletes every file and folder handed out so far; ones still in use are left.
        /// </summary>
        public static void Cleanup()
        {
            string[] handedOut;
            lock (lockObj)
            {
                handedOut = paths.ToArray();
                paths.Clear();
            }
            foreach (string path in handedOut)
            {
                try
                {
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                    else if (Directory.Exists(path))
                    {
                        Directory.Delete(path, true);
                    }
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }

        private static void Track(string path)
        {
            lock (lockObj)
            {
                paths.Add(path);
            }
        }
    }
}
