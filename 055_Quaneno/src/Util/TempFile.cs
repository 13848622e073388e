using System;
using System.IO;

namespace Quaneno.Util
{
    /// <summary>
    /// A file name that is free while the object lives, deleted (if the file was made) on
    /// Dispose. The name is prefix + random part + extension, in the given directory or else in
    /// the tools' temp directory; the file itself is not created.
    /// </summary>
    public sealed class TempFile : IDisposable
    {
        public TempFile()
            : this(null, null, null)
        {
        }

        public TempFile(string prefix, string extension)
            : this(prefix, extension, null)
        {
        }

        public TempFile(string prefix, string extension, string directory)
        {
            string dir = string.IsNullOrEmpty(directory) ? TempFileManager.GetTempDirectory() : directory;
            Directory.CreateDirectory(dir);
            string ext = string.IsNullOrEmpty(extension) ? string.Empty : "." + extension.TrimStart('.');
            string path;
            do
            {
                path = Path.Combine(dir, (prefix ?? string.Empty) + Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + ext);
            }
            while (File.Exists(path) || Directory.Exists(path));
            FileName = path;
        }

        /// <summary>
        /// The full path of the temporary file.
        /// </summary>
        public string FileName { get; }

        public void Dispose()
        {
            try
            {
                if (File.Exists(FileName))
                {
                    File.Delete(FileName);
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
}
