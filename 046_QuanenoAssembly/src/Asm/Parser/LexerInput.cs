using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Quaneno.Assembly.Asm.Parser
{
    /// <summary>
    /// Character input of the assembler lexers: the text of one source file, with text put in
    /// front of it (the replacement of a string define), and the line and column of the next
    /// character of the file. Replacement text does not move the line and column.
    /// </summary>
    internal class LexerInput
    {
        private readonly Stack<Buffer> _buffers = new Stack<Buffer>();
        private readonly Buffer _file;

        /// <summary>
        /// Reads the whole stream, as the source text service does (encoding from the byte order
        /// mark, UTF-8 otherwise); the stream stays open.
        /// </summary>
        public LexerInput(Stream stream)
        {
            using (var reader = new StreamReader(stream, Encoding.UTF8, true, 4096, true))
            {
                _file = new Buffer(reader.ReadToEnd());
            }
            _buffers.Push(_file);
            Line = 1;
            Column = 1;
        }

        public int Line { get; private set; }

        public int Column { get; private set; }

        /// <summary>
        /// Number of replacement texts being read, 0 when reading the file itself.
        /// </summary>
        public int ReplacementDepth
        {
            get { return _buffers.Count - 1; }
        }

        /// <summary>
        /// Share of the file read so far, from 0 to 1.
        /// </summary>
        public double Percentage
        {
            get { return _file.Text.Length == 0 ? 1.0 : (double)_file.Pos / _file.Text.Length; }
        }

        /// <summary>
        /// The character at the given distance ahead, or -1 past the end. An exhausted replacement
        /// text is left first, so a token never spans a replacement and what follows it.
        /// </summary>
        public int Peek(int offset = 0)
        {
            while (_buffers.Count > 1 && _buffers.Peek().AtEnd)
            {
                _buffers.Pop();
            }
            var buffer = _buffers.Peek();
            var pos = buffer.Pos + offset;
            return pos < buffer.Text.Length ? buffer.Text[pos] : -1;
        }

        public int Read()
        {
            var c = Peek();
            if (c < 0)
            {
                return c;
            }
            var buffer = _buffers.Peek();
            buffer.Pos++;
            if (buffer == _file)
            {
                if (c == '\n')
                {
                    Line++;
                    Column = 1;
                }
                else
                {
                    Column++;
                }
            }
            return c;
        }

        /// <summary>
        /// Reads on while the predicate holds and returns what was read.
        /// </summary>
        public string ReadWhile(System.Func<int, bool> predicate)
        {
            var sb = new StringBuilder();
            while (Peek() >= 0 && predicate(Peek()))
            {
                sb.Append((char)Read());
            }
            return sb.ToString();
        }

        /// <summary>
        /// Puts text in front of the rest of the input; it is read before anything else.
        /// </summary>
        public void Push(string text)
        {
            _buffers.Push(new Buffer(text ?? ""));
        }

        private class Buffer
        {
            public Buffer(string text)
            {
                Text = text;
            }

            public string Text { get; }

            public int Pos { get; set; }

            public bool AtEnd
            {
                get { return Pos >= Text.Length; }
            }
        }
    }
}
