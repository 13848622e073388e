using System.Collections.Generic;
using Quaneno.MIDIConverter.Core;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Infos
{
    /// <summary>
    /// Describes a converted melody database: its entries keyed by name, and the instruments and
    /// drums it uses.
    /// </summary>
    internal interface IConvertedMdbInfo
    {
        string InternalFileName { get; set; }
        Dictionary<string, IQCodeMdbFileEntry> Entries { get; }
        IEnumerable<PatchInfo> Instruments { get; }
        IEnumerable<int> Drums { get; }
        IMidiConvertFullResult FullResult { get; }
    }
}
