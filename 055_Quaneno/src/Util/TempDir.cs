using System;
using System.IO;
using Quaneno.Core;

namespace Quaneno.Util
{
    /// <summary>
    /// A new empty directory that is deleted with its contents on Dispose. Its name is prefix +
    /// random part, in the given directory or else in the tools' temp directory.
    /// </summary>
    public sealed class TempDir : IDisposable
    {
        public TempDir()
            : this(null, null)
        {
        }

        public TempDir(string prefix)
            : this(prefix, null)
        {
        }

        public TempDir(string prefix, string parentDirectory)
        {
            string parent = string.IsNullOrEmpty(parentDirectory) ? TempFileManager.GetTempDirectory() : parentDirectory;
            string path;
            do
            {
                path = Path.Combine(parent, (prefix ?? string.Empty) + Path.GetFileNameWithoutExtension(Path.GetRandomFileName()));
            }
            while (File.Exists(path) || Directory.Exists(path));
            Directory.CreateDirectory(path);
            WorkDir = path;
        }

        /// <summary>
        /// The full path of the directory.
        /// </summary>
        public string WorkDir { get; }

        /// <summary>
        /// The path of the named entry inside the directory.
        /// </summary>
        public string Combine(string name)
        {
            return Path.Combine(WorkDir, name);
        }

        public void Dispose()
        {
            IOUtils.SafeDeleteDirectory(WorkDir);
        }
    }
}
