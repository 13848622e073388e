/*
 * Writes byte codes as hexadecimal entries of a C array: the constructor opens the array under the
 * given name, and each later call appends to the same StreamWriter, so output follows the order of
 * the calls.
 */
using System;
using System.IO;
using System.Linq;

namespace Quaneno.MIDIConverter.Core
{
    internal class ConvertCCodeWriter : IPrintData, IDisposable
    {
        private readonly StreamWriter _writer;

        internal ConvertCCodeWriter(StreamWriter writer, string name)
        {
            this._writer = writer;
            _writer.Write("const UINT8 " + name + "[] = {");
        }

        /// <summary>
        /// Disposes the StreamWriter passed to the constructor, so the caller must not use it
        /// afterwards.
        /// </summary>
        public void Dispose()
        {
            _writer?.Dispose();
        }

        /// <summary>
        /// Each call starts a new line. PrintCode(0x12, 0xAB) writes "0x12, 0xAB, ", and the
        /// trailing separator lets the next call continue the list. An empty call writes only the
        /// line break.
        /// </summary>
        public void PrintCode(params byte[] codes)
        {
            this._writer.Write(Environment.NewLine);
            this._writer.Write(String.Join(", ", codes.Select(code => $"0x{code:X2}")));
            if (codes.Length > 0) this._writer.Write(", ");
        }

        public void PrintCode(params ushort[] codes)
        {
        }

        public void PrintComment(string comment, bool newLine = true)
        {
            if (newLine) this._writer.Write(Environment.NewLine);
            this._writer.Write("//");
            this._writer.Write(comment);
        }

        public void PrintText(string text)
        {
            this._writer.Write(Environment.NewLine);
            this._writer.Write(text);
        }

        public void PrintSeparator()
        {
        }
    }
}
