/*
 * A disposable sink that prints code values, comment text with an optional newline, and
 * separators.
 */
#region

using System;

#endregion

namespace Quaneno.Audio.Idb2
{
    public interface IPrintData : IDisposable
    {
        void PrintCode(params ushort[] codes);

        void PrintComment(string comment, bool newLine = true);

        void PrintSeparator();
    }
}
