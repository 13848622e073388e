/*
 * A voice file registry. Any and Count describe the set, Exists, Get and TryGet look a file up by
 * name, and Items enumerates every file.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Services {
    interface IVoiceFileService {
        bool Any();
        int Count { get; }
        bool Exists(string voiceName);
        IQCodeVoiceFile Get(string voiceName);
        bool TryGet(string voiceName, out IQCodeVoiceFile voice);
        IEnumerable<IQCodeVoiceFile> Items { get; }
    }
}
