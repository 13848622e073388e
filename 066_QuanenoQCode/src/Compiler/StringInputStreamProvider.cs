/*
 * Serves a fixed string as UTF-8 bytes, building a new in-memory stream each time one is opened.
 */
using System.IO;

namespace Quaneno.QCode.Compiler
{
    internal class StringInputStreamProvider : IInputStreamProvider
    {
        private readonly string text;

        public StringInputStreamProvider(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// Each call gets its own stream starting at position zero, so separate readers don't share
        /// a read position.
        /// </summary>
        public Stream Open() => new MemoryStream(System.Text.Encoding.UTF8.GetBytes(text));
    }
}
