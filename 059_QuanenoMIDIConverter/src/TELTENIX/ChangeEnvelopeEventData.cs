/*
 * Holds an envelope-change event for the TELTENIX chip and writes it as one byte after a separator
 * and a comment; MetaEventDataConvert creates it from an envelope marker text.
 */
using System;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;

namespace Quaneno.MIDIConverter.TELTENIX
{
    /// <summary>
    ///エンベログ変更イベントコンバートデータクラスです。
    /// </summary>
    internal class ChangeEnvelopeEventData : TELTENIXToneEventConvertDataBase
    {
        /// <summary>エンベロープファイルインデックス</summary>
        private readonly int _envelopeMarker;

        /// <summary>トラック数</summary>
        private readonly int _track;

        /// <summary>
        /// エンベログ変更イベントコンバートデータクラスを初期化するコンストラクタです。
        /// </summary>
        /// <param name="toneConvertType"></param>
        /// <param name="envelopeMarker"></param>
        /// <param name="track"></param>
        internal ChangeEnvelopeEventData(MidiEventConvertType toneConvertType, int envelopeMarker, int track)
            : base(toneConvertType)
        {
            _envelopeMarker = envelopeMarker;
            _track = track;
        }
        /// <summary>
        /// エンベロープ変更イベントをIF7にコンバートする。
        /// </summary>
        /// <param name="writer">出力クラス。</param>
        /// <param name="config">コンバート設定クラス。</param>
        internal override void ConvertToChip(IPrintData writer, AbstractToneConfig config)
        {
            Byte[] code = new byte[1];
            Int32 mode = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            int envelopeMarker = _envelopeMarker;
            int track = _track;
            writer.PrintSeparator();
            writer.PrintComment(string.Format("Mode : {0}, Track = {1}, Env_File_Index = {2}",
                MidiEventConvertType,
                track,
                envelopeMarker), true);
            // Bit 7 is the lowest bit of the track, bits 6 to 4 are the low three bits of mode,
            // and bits 3 to 0 are the envelope index; anything out of range is masked off. For
            // example, track 1, mode 3 and index 5 give 0x80 | 0x30 | 0x05 = 0xB5, while track 2
            // leaves bit 7 clear.
            code[0] = (byte)(track << 7 & 0x80 | mode << 4 & 0x70 | envelopeMarker & 0x0f);
            writer.PrintCode(code);
        }
    }
}
