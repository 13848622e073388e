/*
 * Enumerates every voice file and looks one up by name, with a name test.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface IVoiceFileService
    {
        IEnumerable<IQCodeVoiceFile> AllVoiceFile { get; }
        bool Contains(string name);
        IQCodeVoiceFile GetVoice(string name);
    }

}
