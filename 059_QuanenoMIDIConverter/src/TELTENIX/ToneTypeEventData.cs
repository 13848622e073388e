/*
 * Holds the tone-type setting for the TELTENIX chip, a buzzer flag and a track count, and writes
 * it as one byte after a separator and a comment.
 */
using System;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;

namespace Quaneno.MIDIConverter.TELTENIX
{
    /// <summary>
    ///音色形式イベントコンバートデータクラスです。
    /// </summary>
    internal class ToneTypeEventData : TELTENIXToneEventConvertDataBase
    {
        /// <summary>ブザーモード</summary>
        private readonly bool _buzzerTone;

        /// <summary>トラック数</summary>
        private readonly int _trackCount;

        /// <summary>
        /// 音色形式イベントコンバートデータクラスを初期化するコンストラクタです。
        /// </summary>
        /// <param name="toneConvertType"></param>
        /// <param name="buzzerTone"></param>
        /// <param name="trackCount"></param>
        internal ToneTypeEventData(
            MidiEventConvertType toneConvertType, 
            bool buzzerTone, 
            int trackCount)
            : base(toneConvertType)
        {
            _buzzerTone = buzzerTone;
            _trackCount = trackCount;
        }

        /// <summary>
        /// 音色形式イベントをIF7にコンバートする。
        /// </summary>
        /// <param name="writer">出力クラス。</param>
        /// <param name="config">コンバート設定クラス。</param>
        internal override void ConvertToChip(IPrintData writer, AbstractToneConfig config)
        {
            Byte[] code = new byte[1];
            Int32 mode = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            int buzzerTone = _buzzerTone ? 1 : 0;
            int trackCount = 0;
            // The count becomes a mask with one bit per track: 1 gives 001, 2 gives 011 and 3
            // gives 111. Any other count leaves the mask at 0.
            switch (_trackCount)
            {
                case 1:
                    trackCount = 1;
                    break;
                case 2:
                    trackCount = 3;
                    break;
                case 3:
                    trackCount = 7;
                    break;
            }
            writer.PrintSeparator();
            // The comment shows the raw track count, not the mask.
            writer.PrintComment(string.Format("Mode : {0}, BuzzerTone = {1}, Channel_Count = {2}",
                MidiEventConvertType, _buzzerTone, _trackCount), true);
            // Bits 6 to 4 hold the mode, bit 3 the buzzer flag and bits 2 to 0 the mask. For
            // example, mode 2 with the buzzer on and two tracks gives 0x20 | 0x08 | 0x03 = 0x2B.
            code[0] = (byte)(mode << 4 & 0x70 | buzzerTone << 3 & 0x08 | trackCount & 0x07);
            writer.PrintCode(code);
        }
    }
}
