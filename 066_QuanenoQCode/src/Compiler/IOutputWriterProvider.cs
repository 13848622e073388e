/*
 * Supplies text writers and input streams over either an in-memory buffer or a named file.
 */
using System.IO;
using System.Text;

namespace Quaneno.QCode.Compiler
{
    internal class BufferOutputWriterProvider : IOutputWriterProvider
    {
        private readonly StringBuilder buffer = new StringBuilder();

        public string GetAllText()
        {
            return buffer.ToString();
        }

        /// <summary>
        /// Every writer shares the same StringBuilder, so text from successive Open calls
        /// accumulates rather than replacing earlier output.
        /// </summary>
        public TextWriter Open()
        {
            return new StringWriter(buffer);
        }
    }

    internal class FileInputStreamProvider : IInputStreamProvider
    {
        private readonly string filename;

        public FileInputStreamProvider(string filename)
        {
            this.filename = filename;
        }

        /// <summary>
        /// FileMode.Open requires the file to exist and throws otherwise.
        /// </summary>
        public Stream Open()
        {
            return new FileStream(filename, FileMode.Open, FileAccess.Read);
        }
    }

    internal class FileOutputWriterProvider : IOutputWriterProvider
    {
        private readonly string filename;

        public FileOutputWriterProvider(string filename)
        {
            this.filename = filename;
        }

        /// <summary>
        /// Creates missing parent directories, then overwrites the file because append is false,
        /// encoding with the runtime's Encoding.Default.
        /// </summary>
        public TextWriter Open()
        {
            var path = Path.GetDirectoryName(filename);
            if (!string.IsNullOrEmpty(path) && !Directory.Exists(path)) Directory.CreateDirectory(path);
            return new StreamWriter(filename, false, Encoding.Default);
        }
    }
}
