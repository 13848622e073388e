/*
 * Full result contract that extends IMidiConvertResult with the export, options, MIDI analysis, MX
 * file facts, used patches, minimum versions per tool and the program define. UsedPatches is its
 * only settable member.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Quaneno.Audio.Midi;
using Quaneno.Audio.Idb2;
using Quaneno.Core;
using Quaneno.QFile;
using Quaneno.Tools;
namespace Quaneno.MIDIConverter.Core {
    //変換毎に作られるMIDI出力一式
    //変換は失敗してもMidiConvertResultは作られている可能性がある。
    public interface IMidiConvertFullResult : IMidiConvertResult {
        //Midi Convertを行うとき、実際のファイル出力の代わりに
        //ここからExportが返る
        MidiFileConverterExport Exported { get; }
        //OptionつまりYQDの中身
        IQmdFileConfig Option { get; }
        //MIDIの内容の調査結果
        IConvertedMidiInfo ConvertedMidiInfo { get; }
        /// <summary>
        /// ReadOnlyCollection lets callers read the facts but not add or remove them through this
        /// property.
        /// </summary>
        ReadOnlyCollection<IMxFileInfo> MxFileFacts { get; }
        IPatchCollection UsedPatches { get; set; }
        Dictionary<ToolId, ProductVersion> MinVersion { get; }
        string ProgramDefine { get; }
    }
}
