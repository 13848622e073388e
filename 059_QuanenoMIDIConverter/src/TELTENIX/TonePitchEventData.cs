/*
 * Holds a note-on or a mute for one TELTENIX track and writes it as two bytes after a comment
 * giving the measure, beat and tick. A note is split into an octave in the first byte and a pitch
 * class in the second byte. A mute keeps the octave field at zero and writes 0x0C as the second
 * byte.
 */
using System;
using Quaneno.Audio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;

namespace Quaneno.MIDIConverter.TELTENIX
{
    /// <summary>
    ///音高イベントコンバートデータクラスです。
    /// </summary>
    internal class TonePitchEventData : TELTENIXToneEventConvertDataBase
    {
                /// <summary>ノートオンイベント。</summary>
        private readonly TELTENIXNoteOnEvent _noteEvent;

        /// <summary>MIDIの小節：拍：微小時間を表すクラス</summary>
        private readonly MidiLocation _midiLocation;

        /// <summary>
        /// 音高イベントコンバートデータクラスの初期化するコンストラクタです。
        /// </summary>
        /// <param name="toneConvertType"></param>
        /// <param name="noteEvent"></param>
        /// <param name="midiLocation"></param>
        internal TonePitchEventData(
            MidiEventConvertType toneConvertType,
            TELTENIXNoteOnEvent noteEvent,
            MidiLocation midiLocation)
            : base(toneConvertType)
        {
            _noteEvent = noteEvent;
            _midiLocation = midiLocation;
        }

        /// <summary>
        /// 音高イベントをIF7にコンバートする。
        /// </summary>
        /// <param name="writer">出力クラス。</param>
        /// <param name="config">コンバート設定クラス。</param>
        internal override void ConvertToChip(IPrintData writer, AbstractToneConfig config)
        {
            Byte[] code = new byte[2];
            Int32 mode = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            // Track 1 maps to 0 and every other track maps to 1, the value placed in bit 7.
            int track = _noteEvent.Track == 1 ? 0 : 1;
            // For example, note 60 gives octave 3 and pitch class 0, and the comment shows the
            // pitch text followed by octave plus one, 4. Notes 24 to 119 give octaves 0 to 7;
            // outside that range the three-bit mask wraps, so note 12 gives -1 and writes 7.
            int octave = _noteEvent.NoteNumber / 12 - 2;
            int pitch = _noteEvent.NoteNumber % 12;
            writer.PrintSeparator();
            writer.PrintComment(String.Format("M:B:T = {0}:{1}:{2}", _midiLocation.Measure, _midiLocation.Beat, _midiLocation.Tick), true);
            if (_noteEvent.IsNoteOnEvent)
            {
                writer.PrintComment(string.Format("Mode : {0}, Pitch = {1}({2}), Track = {3}",
                     MidiEventConvertType,
                     Services.GetPitchText(_noteEvent.NoteNumber) + (octave + 1).ToString(),
                     _noteEvent.NoteNumber,
                     track), true);
                // Bit 7 holds the track, bits 6 to 4 the mode and bits 2 to 0 the octave; bit 3
                // stays clear.
                code[0] = (byte)(track << 7 & 0x80 | mode << 4 & 0x70 | octave & 0x07);
                code[1] = (byte)(pitch & 0xff);
            }
            else
            {
                writer.PrintComment(string.Format("Mode : {0}, Track = {1}, Mute",
                     MidiEventConvertType, track), true);
                code[0] = (byte)(track << 7 & 0x80 | mode << 4 & 0x70 | 0x00 & 0x07);
                // 0x0C is 12, a value that no pitch class (0 to 11) produces.
                code[1] = 0x0c;
            }
            writer.PrintCode(code);
        }
    }
}
