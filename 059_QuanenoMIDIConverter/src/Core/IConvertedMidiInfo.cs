/*
 * Public read-only view of what analysis of a MIDI file found: usage counts, pitch bend and
 * vibrato flags, drum and instrument use, and encoding and ROM settings.
 */
using System.Collections.Generic;
using Quaneno.Audio.Midi;
using Quaneno.Audio.Idb2;
using Quaneno.Core;
namespace Quaneno.MIDIConverter.Core {
    //MIDIから観測された、ファイルの持つ楽器情報
    public interface IConvertedMidiInfo {
        //MIDIの基本的なファイル情報
        System.Collections.Generic.List<Quaneno.Audio.Midi.IMidiInfoResult> MidiFileInfo { get; }
        int UsedPatchCount { get; }
        int UsedChannelCount { get; }
        int UsedMarkerCount { get; }       //使用MIDIマーカー数
        bool UsedPitchbend { get; }
        bool UsedVibrato { get; }
        int PitchBendRange { get; }
        int RealUsedMaxMidiChannel { get; }
        bool UsedDrum { get; }
        /// <summary>
        /// Being a SortedDictionary, it enumerates instruments in ascending key order.
        /// </summary>
        SortedDictionary<int, MidiUsedPitch> InstrumentDict { get; }//Instrument0-127
        /// <summary>
        /// A List keeps drum numbers in insertion order and does not by itself reject repeats.
        /// </summary>
        List<int> DrumNumberList { get; }
        //使用フォーマットのテーブル・仕込み
        System.Collections.Generic.List<Quaneno.Core.VoiceEncodingAlgorithm> UsedVoiceEncodingAlgorithm { get; }
        int ControlRomSizeInByte { get; }
        bool UseHeadMode { get; }
        int NoteSnOverlapDefine { get; }
    }
}
