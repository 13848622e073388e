/*
 * A disposable printer for output code as bytes or 16-bit words, plus comments, text and
 * separators.
 */
using System;

namespace Quaneno.MIDIConverter.Core
{
    interface IPrintData : IDisposable
    {
        void PrintCode(params byte[] codes);

        void PrintCode(params ushort[] codes);

        void PrintComment(string comment, bool newLine = true);

        void PrintText(string comment);

        void PrintSeparator();
    }
}
