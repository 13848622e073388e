/*
 * Holds a stop event for the TELTENIX chip and writes it as a single byte that carries only the
 * mode value.
 */
using System;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;

namespace Quaneno.MIDIConverter.TELTENIX
{
    /// <summary>
    ///ストップイベントコンバートデータクラスです。
    /// </summary>
    internal class StopEventData : TELTENIXToneEventConvertDataBase
    {
        /// <summary>
        /// ストップイベントコンバートデータクラスを初期化するコンストラクタです。
        /// </summary>
        /// <param name="toneConvertType"></param>
        internal StopEventData(MidiEventConvertType toneConvertType)
            : base(toneConvertType)
        {
        }

        /// <summary>
        /// ストップイベントをIF7にコンバートする。
        /// </summary>
        /// <param name="writer">出力クラス。</param>
        /// <param name="config">コンバート設定クラス。</param>
        internal override void ConvertToChip(IPrintData writer, AbstractToneConfig config)
        {
            Byte[] code = new byte[1];
            Int32 mode = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            writer.PrintSeparator();
            writer.PrintComment(string.Format("Mode : {0}",
                MidiEventConvertType), true);
            // Only bits 6 to 4 are used, holding the low three bits of mode; every other bit is
            // zero. For example, mode 7 gives 0x70.
            code[0] = (byte)(mode << 4 & 0x70 | 0x00 & 0x0f);
            writer.PrintCode(code);
        }
    }
}
