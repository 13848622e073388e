/*
 * Holds an envelope count for the TELTENIX chip and writes it as one byte. The mode's three bits
 * are placed between the top bit and the lower four bits of a five-bit count.
 */
using System;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;

namespace Quaneno.MIDIConverter.TELTENIX
{
    /// <summary>
    ///エンベロープカウントコンバートイベントデータクラスです。
    /// </summary>
    internal class EnvelopeCountEventData : TELTENIXToneEventConvertDataBase
    {
        /// <summary>エンベロープカウント</summary>
        private int _envelopeCount;

        /// <summary>最大カウント値。</summary>
        private int _maxCount = 31;

        /// <summary>
        /// エンベロープカウントコンバートイベントデータを初期化するコンストラクタです。
        /// </summary>
        /// <param name="toneConvertType"></param>
        /// <param name="envelopeCount"></param>
        internal EnvelopeCountEventData(MidiEventConvertType toneConvertType, int envelopeCount)
            : base(toneConvertType)
        {
            _envelopeCount = envelopeCount;
        }

        /// <summary>
        /// エンベロープカウントイベントをIF7にコンバートする。
        /// </summary>
        /// <param name="writer">出力クラス。</param>
        /// <param name="config">コンバート設定クラス。</param>
        internal override void ConvertToChip(IPrintData writer, AbstractToneConfig config)
        {
            Byte[] code = new byte[1];
            Int32 mode = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            writer.PrintSeparator();
            writer.PrintComment(string.Format("Mode : {0}, Envelope_Count = {1}",
                MidiEventConvertType, _envelopeCount), true);
            // Mode is padded to three binary digits, and the byte layout has room for exactly
            // three.
            string word = Convert.ToString(mode, 2);
            if (word.Length < 3)
            {
                word = word.PadLeft(3, '0');
            }
            // Counts above 31, the largest five-bit value, are clamped. The field itself is
            // changed, so later calls see the clamped count.
            if (_envelopeCount > _maxCount)
            {
                _envelopeCount = _maxCount;
            }
            // The count must be non-negative, because a negative value produces a long
            // two's-complement string that cannot fit in a byte.
            string count = Convert.ToString(_envelopeCount, 2);
            if (count.Length < 5)
            {
                count = count.PadLeft(5, '0');
            }
            // The top count bit goes to bit 7 and the other four bits go to bits 3 to 0. For
            // example, count 20 (10100) and mode 2 (010) give 1 010 0100, the byte 0xA4.
            string count1 = count.Substring(0, 1);
            string count2 = count.Substring(1);
            code[0] = Convert.ToByte(count1 + word + count2, 2);
            writer.PrintCode(code);
        }
    }
}
