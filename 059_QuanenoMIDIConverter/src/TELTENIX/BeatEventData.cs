/*
 * Holds a beat event for the TELTENIX chip and writes it as two bytes after a separator and a
 * readable comment. The first byte joins the four-bit mode value with a track field, and the
 * second byte holds the beat count.
 */
using System;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;

namespace Quaneno.MIDIConverter.TELTENIX
{
    /// <summary>
    ///拍子イベントコンバートデータクラスです。
    /// </summary>
    internal class BeatEventData : TELTENIXToneEventConvertDataBase
    {
        /// <summary>最後の分の小節かどうか</summary>
        private readonly bool _isLastBeat;

        /// <summary>カウント数</summary>
        private readonly int _beatCount;

        /// <summary>トラック数</summary>
        private readonly int _track;

        /// <summary>
        /// 拍子イベントコンバートデータクラスを初期化するコンストラクタです。
        /// </summary>
        /// <param name="toneConvertType"></param>
        /// <param name="isLast"></param>
        /// <param name="beatCount"></param>
        /// <param name="track"></param>
        internal BeatEventData(MidiEventConvertType toneConvertType, bool isLast, int beatCount, int track)
            : base(toneConvertType)
        {
            _isLastBeat = isLast;
            _beatCount = beatCount;
            _track = track;
        }
        /// <summary>
        /// 拍子イベントをIF7にコンバートする。
        /// </summary>
        /// <param name="writer">出力クラス。</param>
        /// <param name="config">コンバート設定クラス。</param>
        internal override void ConvertToChip(IPrintData writer, AbstractToneConfig config)
        {

            Byte[] code = new byte[2];
            int mode = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            byte lastBeat = (byte)(_isLastBeat ? 1 : 0);
            // The comment shows the track number counted from zero.
            int trackNum = _track - 1;
            writer.PrintSeparator();
            writer.PrintComment(string.Format("Mode : {0}, Track = {1}, Last = {2}, Count = {3}", MidiEventConvertType, trackNum, lastBeat, _beatCount), true);
            // Mode is written as binary digits padded to four, so it must be 0 to 15 for the first
            // byte to stay at eight digits.
            string word = Convert.ToString(mode, 2);
            if (word.Length < 4)
            {
                word = word.PadLeft(4, '0');
            }
            // Track 1 gives 01, track 2 gives 10 and any other track 00; a zero on each side makes
            // four digits. For example, mode 5 and track 2 give 0101 0100, the byte 0x54.
            string track = "00";
            if (_track == 1)
            {
                track = "01";
            }
            else if (_track == 2)
            {
                track = "10";
            }
            track = '0' + track + '0';
            code[0] = Convert.ToByte(word + track, 2);
            // Convert.ToByte throws OverflowException for a beat count outside 0 to 255.
            code[1] = Convert.ToByte(_beatCount);
            writer.PrintCode(code);
        }
    }
}
