/*
 * Supplies output streams backed either by memory, whose bytes can be read back with GetBytes, or
 * by a file created on demand.
 */
using System;
using System.IO;

namespace Quaneno.QCode.Compiler
{
    internal class BufferOutputStreamProvider : IOutputStreamProvider, IDisposable
    {
        private MemoryStream stream;

        public void Dispose()
        {
            if (stream != null)
            {
                stream.Dispose();
                stream = null;
            }
        }

        /// <summary>
        /// MemoryStream.ToArray still works after the caller closes the stream; before any Open or
        /// after Dispose the result is an empty array.
        /// </summary>
        public byte[] GetBytes()
        {
            if (stream == null) return new byte[0];
            return stream.ToArray();
        }

        /// <summary>
        /// Each Open disposes the previous buffer, so GetBytes only returns what was written to the
        /// most recently opened stream.
        /// </summary>
        public Stream Open()
        {
            if (stream != null)
                stream.Dispose();

            stream = new MemoryStream();

            return stream;
        }
    }

    internal class FileOutputStreamProvider : IOutputStreamProvider
    {
        private readonly string _filename;

        public FileOutputStreamProvider(string filename)
        {
            _filename = filename;
        }

        /// <summary>
        /// The file the stream is written to.
        /// </summary>
        public string FilePath
        {
            get { return _filename; }
        }

        /// <summary>
        /// Creates missing parent directories first; a bare file name has an empty directory part
        /// and skips that step. FileMode.Create truncates any existing file.
        /// </summary>
        public Stream Open()
        {
            var path = Path.GetDirectoryName(_filename);
            if (!string.IsNullOrEmpty(path) && !Directory.Exists(path)) Directory.CreateDirectory(path);
            return new FileStream(_filename, FileMode.Create, FileAccess.ReadWrite);
        }
    }
}
