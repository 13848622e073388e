/*
 * Writes converted data as assembly-style text through a wrapped StreamWriter, which this class
 * owns and disposes. Every item it prints starts with a CRLF, so the output begins with a line
 * break and its last line has none.
 */
using System;
using System.IO;

namespace Quaneno.MIDIConverter.Core
{
    internal class ConvertTextWriter : IPrintData, IDisposable
    {
        private readonly StreamWriter _writer;

        internal ConvertTextWriter(StreamWriter writer)
        {
            _writer = writer;
        }
        public void Dispose()
        {
            _writer?.Dispose();
        }
        /// <summary>
        /// Each byte goes on its own line as two uppercase hex digits; for example, 10 prints as
        /// ".byte 0x0A".
        /// </summary>
        public void PrintCode(params byte[] codes)
        {
            foreach (var code in codes)
            {
                _writer.Write("\r\n");
                _writer.Write(".byte 0x");
                _writer.Write(code.ToString("X2"));
            }
        }

        /// <summary>
        /// Words use four hex digits, so 255 prints as "DW 0x00FF".
        /// </summary>
        public void PrintCode(params ushort[] codes)
        {
            foreach (var code in codes)
            {
                _writer.Write("\r\n");
                _writer.Write("DW 0x");
                _writer.Write(code.ToString("X4"));
            }
        }
        /// <summary>
        /// With newLine false, the ';' comment carries on the current line instead of starting a
        /// new one.
        /// </summary>
        public void PrintComment(string comment, bool newLine = true)
        {
            if (newLine) _writer.Write("\r\n");
            _writer.Write(";");
            _writer.Write(comment);
        }
        public void PrintText(string comment)
        {
        }

        public void PrintSeparator()
        {
            _writer.Write("\r\n");
            _writer.Write(";---------------------------------------");
        }
    }
}
