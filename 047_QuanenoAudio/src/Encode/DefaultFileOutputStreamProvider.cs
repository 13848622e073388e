/*
 * Opens output files in the directory of the path given at construction, creating subfolders as
 * needed and retrying for a while when a file cannot be opened.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Quaneno.Core;

namespace Quaneno.Audio.Encode
{
    /// <summary>
    /// Provides a Stream for writing to a file storage location.
    /// </summary>
    internal class DefaultFileOutputStreamProvider : IOutputStreamProvider
    {
        /// <summary>
        /// Leading backslashes are stripped so that Path.Combine does not treat fileName as rooted
        /// and drop the base directory.
        /// </summary>
        private readonly Regex regex = new Regex(@"^\\+");
        private readonly string _root_dir;

        public DefaultFileOutputStreamProvider(string filePath)
        {
            _root_dir = Path.GetDirectoryName(filePath);
        }

        /// <inheritdoc />
        public Stream Open(string fileName)
        {
            var filePath = Path.Combine(_root_dir, regex.Replace(fileName, string.Empty));
            if (!Directory.Exists(Path.GetDirectoryName(filePath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            }
            // Up to 100 attempts, with a 100 ms pause after each IOException, about 10 seconds in
            // all. The final attempt outside the loop lets its exception reach the caller.
            // FileMode.Create truncates an existing file.
            for (var i = 0; i < 100; i++)
            {
                try
                {
                    return new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite);
                }
                catch (IOException)
                {
                    Thread.Sleep(100);
                    continue;
                }
            }
            return new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite);
        }
    }
}
