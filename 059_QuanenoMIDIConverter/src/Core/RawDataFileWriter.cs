/*
 * Writes codes as raw bytes to a BinaryWriter, one byte per element with no separators. The
 * comment, text, separator and ushort calls write nothing, so only byte PrintCode calls reach the
 * output.
 */
using System;
using System.IO;

namespace Quaneno.MIDIConverter.Core
{
    internal class RawDataFileWriter : IPrintData, IDisposable
    {
        private readonly BinaryWriter _writer;

        internal RawDataFileWriter(BinaryWriter writer)
        {
            this._writer = writer;
        }

        public void PrintCode(params byte[] codes)
        {
            foreach (var code in codes)
            {
                this._writer.Write(code);
            }
        }

        public void PrintCode(params ushort[] codes)
        {
        }

        public void PrintComment(string comment, bool newLine = true)
        {
        }

        public void PrintText(string comment)
        {
        }

        public void PrintSeparator()
        {
        }

        /// <summary>
        /// Disposes the BinaryWriter passed in, so the caller must not use it afterwards.
        /// </summary>
        public void Dispose()
        {
            _writer?.Dispose();
        }
    }
}
