/*
 * Holds voice files: Any and Count report how many there are, and a file is found by name through
 * Exists, Get or TryGet.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IVoiceFileService
    {
        bool Any();
        int Count { get; }

        bool Exists(string voiceName);
        IQCodeVoiceFile Get(string voiceName);
        bool TryGet(string voiceName, out IQCodeVoiceFile voice);

        IEnumerable<IQCodeVoiceFile> Items { get; }
    }
}
