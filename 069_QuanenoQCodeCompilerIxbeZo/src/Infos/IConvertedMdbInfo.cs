/*
 * Results of MIDI conversion: whether it is compact, the pitch-shift range, string-keyed file
 * entries, instruments, drum numbers and the converter's full result.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.MIDIConverter.Core;

namespace Quaneno.QCode.Compiler.IxbeZo.Infos
{
    internal interface IConvertedMdbInfo
    {
        bool IsCompactMdb { get; }
        int PitchShiftRange { get; }

        string InternalFileName { get; set; }
        Dictionary<string, IQCodeMdbFileEntry> Entries { get; }
        IEnumerable<PatchInfo> Instruments { get; }
        IEnumerable<Int32> Drums { get; }
        IMidiConvertFullResult FullResult { get; }
    }
}
