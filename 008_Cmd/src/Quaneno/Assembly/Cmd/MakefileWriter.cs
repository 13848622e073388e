/*
 * Writes make-syntax text with automatic line continuation. It tracks the current column, and
 * before any write that would pass column 72 it ends the line with a backslash and indents the
 * next line. A plain WriteLine resets the column without checking for a wrap.
 */
using System;
using System.IO;

namespace Quaneno.Assembly.Cmd {
    class MakefileWriter : IDisposable {
        public MakefileWriter(StreamWriter writer) {
            this.writer = writer;
        }

        public void Dispose() {
            writer.Dispose();
        }

        public void Write(string format, params object[] args) {
            Write(string.Format(format, args));
        }

        public void Write(string text) {
            this.AutoWrappingLine(text.Length);
            writer.Write(text);
            currentColumn += text.Length;
        }

        public void WriteLine(string format, params object[] args) {
            WriteLine(string.Format(format, args));
        }

        public void WriteLine(string text) {
            this.AutoWrappingLine(text.Length);
            writer.WriteLine(text);
            currentColumn = 0;
        }

        public void WriteLine() {
            writer.WriteLine();
            currentColumn = 0;
        }

        /// <summary>
        /// Never wraps at column zero, so a single piece longer than 72 characters is written
        /// whole. For example, at column 60 a 15-character write wraps first, because 75 is greater
        /// than 72.
        /// </summary>
        void AutoWrappingLine(int textLength) {
            if (currentColumn > 0 && currentColumn + textLength > 72) {
                writer.Write("\\");
                writer.WriteLine();
                writer.Write("        ");
                currentColumn = 0;
            }
        }

        int currentColumn = 0;
        StreamWriter writer;
    }
}
