/*
 * Holds a voice melody event for the TELTENIX chip, an index and a TM value, and writes them as
 * two bytes. The note number it was made from is used only to print a readable pitch in the
 * comment.
 */
using System;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using System.Collections.Generic;

namespace Quaneno.MIDIConverter.TELTENIX
{
    /// <summary>
    ///ボイス・メロディデータイベントコンバートデータクラスです。
    /// </summary>
    internal class VoiceMelodyEventData : TELTENIXToneEventConvertDataBase
    {
        /// <summary>ボイス・メロディインデックス</summary>
        private readonly int _voiceMelodyIndex;

        /// <summary>ＴＭ：Tone Modulation</summary>
        private readonly int _pitchFrequency;

        /// <summary>ピッチ（音名）文字列リスト</summary>
        private List<string> _pitchStrings =
            new List<string>() { "C", "C#", "D", "D#", "E", "F", "F#", "G", "G#", "A", "A#", "B" };

        /// <summary>
        /// MIDI note number shown in the comment; it is not written into the bytes.
        /// </summary>
        private int _originalPitch;


        /// <summary>
        /// ボイス・メロディデータイベントコンバートデータクラスを初期化するコンストラクタです。
        /// </summary>
        /// <param name="toneConvertType"></param>
        /// <param name="voiceMelodyIndex"></param>
        /// <param name="pitchFrequency"></param>
        internal VoiceMelodyEventData(MidiEventConvertType toneConvertType, int voiceMelodyIndex, int pitchFrequency, int originalPitch)
            : base(toneConvertType)
        {
            _voiceMelodyIndex = voiceMelodyIndex;
            _pitchFrequency = pitchFrequency;
            _originalPitch = originalPitch;
        }

        /// <summary>
        /// ボイス・メロディデータイベントをIF7にコンバートする。
        /// </summary>
        /// <param name="writer">出力クラス。</param>
        /// <param name="config">コンバート設定クラス。</param>
        internal override void ConvertToChip(IPrintData writer, AbstractToneConfig config)
        {
            Byte[] code = new byte[2];
            Int32 mode = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);

            int voiceMelodyIndex = _voiceMelodyIndex;
            int pitchFrequency = _pitchFrequency;
            writer.PrintSeparator();
            // Note 60 gives C with octave 60 / 12 - 1 = 4, printed as C4(60). A negative note
            // number gives a negative index, and the list lookup throws.
            string pitchString = _pitchStrings[_originalPitch % 12];
            int pitchNumber = _originalPitch / 12 - 1;
            string pitch = pitchString + pitchNumber.ToString();
            writer.PrintComment(string.Format(
                "Mode : {0}, Instrument_Index = {1}, TM = {2}, Pitch = {3}({4})",
                MidiEventConvertType, 
                voiceMelodyIndex, 
                _pitchFrequency, 
                pitch,
                _originalPitch
                ), true);
            // Bits 6 to 4 hold the low three bits of mode and bits 3 to 0 hold the index, so an
            // index above 15 loses its high bits; bit 7 stays clear.
            code[0] = (byte)(mode << 4 & 0x70 | voiceMelodyIndex & 0x0f);
            // In the default unchecked context, the cast keeps only the low eight bits of the TM
            // value.
            code[1] = (byte)pitchFrequency;
            writer.PrintCode(code);
        }
    }
}
