/*
 * Holds a marker number for the TELTENIX chip and writes it as one byte after a separator and a
 * comment; MetaEventDataConvert creates it only for marker numbers 0 to 15.
 */
using System;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;

namespace Quaneno.MIDIConverter.TELTENIX
{
    /// <summary>
    ///マーカー設定イベントコンバートデータクラスです。
    /// </summary>
    internal class MarkerEventData : TELTENIXToneEventConvertDataBase
    {
        /// <summary>マーカー番号。０～１５。</summary>
        private readonly int _markerNumber;

        /// <summary>
        /// マーカー設定クラスを初期化するコンストラクタです。
        /// </summary>
        /// <param name="toneConvertType"></param>
        /// <param name="markerNumber"></param>
        internal MarkerEventData(MidiEventConvertType toneConvertType, int markerNumber)
            : base(toneConvertType)
        {
            _markerNumber = markerNumber;
        }

        /// <summary>
        /// マーカー設定イベントをIF7にコンバートする。
        /// </summary>
        /// <param name="writer">出力クラス。</param>
        /// <param name="config">コンバート設定クラス。</param>
        internal override void ConvertToChip(IPrintData writer, AbstractToneConfig config)
        {
            Byte[] code = new byte[1];
            Int32 mode = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            int track = _markerNumber;
            writer.PrintSeparator();
            writer.PrintComment(string.Format("Mode : {0}, Marker = {1}",
                MidiEventConvertType, track), true);
            // Bits 6 to 4 hold the low three bits of mode and bits 3 to 0 hold the marker, with
            // bit 7 always clear; the local named track carries the marker number. For example,
            // mode 1 and marker 9 give 0x19.
            code[0] = (byte)(mode << 4 & 0x70 | track & 0x0f);
            writer.PrintCode(code);
        }
    }
}
