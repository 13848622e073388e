/*
 * Writes instrument-table text to the output stream as DW lines, include lines and comments. The
 * name methods build the labels for instruments, sub-patches and timer tables, and the address
 * methods write text expressions that refer back to those labels by name, so the two must use the
 * same label formats. Frequency and pitch words are computed here from the numbers passed in. The
 * address words are left as expressions over label names and are not evaluated here.
 */
using Quaneno.Core;
using System.IO;
using Quaneno.Audio.Idb2;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System;


namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// NY-5+向け楽器テーブルファイルフォーマッタ
    /// </summary>
    class IxbeZoInstrumentTableOutputFormatter : AbstractInstrumentTableOutputFormatter
    {
        internal IxbeZoInstrumentTableOutputFormatter(Stream outStream, AbstractQMidiConfig config)
            : base(outStream, config)
        {
        }

        /// <summary>
        /// 楽器テーブル（音色テーブル）出力
        /// </summary>
        internal void PrintInstrumentTable(string tableName)
        {
            // Writes three words referring to the table label, split into its low, mid and high
            // parts in that order.
            PrintDwData("(low " + tableName + ")");
            PrintDwData("(mid " + tableName + ")");
            PrintDwData("(high " + tableName + ")");
        }

        /// <summary>
        /// 楽器識別名
        /// </summary>
        /// <param name="index">楽器番号</param>
        /// <param name="isPercussion">パーカッションであるかどうか</param>
        public override string InstrumentName(int index, bool isPercussion)
        {
            // Percussion and melodic instruments get separate label families with a three-digit
            // index, e.g. (5, false) gives "L_MID_Inst005" and (5, true) gives "L_MID_Drum005".
            if (isPercussion == false)
                return string.Format("L_MID_Inst{0:D3}", index);
            else
                return string.Format("L_MID_Drum{0:D3}", index);
        }
        /// <summary>
        /// 提供音色識別名
        /// </summary>
        public override string PatchTableName(int instrumentIndex, int index, bool isPercussion)
        {
            // Adds a two-digit sub-patch index to the instrument label, e.g. (5, 3, false) gives
            // "L_MID_Inst005_03".
            if (isPercussion == false)
                return string.Format("L_MID_Inst{0:D3}_{1:D2}", instrumentIndex, index);
            else
                return string.Format("L_MID_Drum{0:D3}_{1:D2}", instrumentIndex, index);
        }

        /// <summary>
        /// TMRテーブル識別名
        /// </summary>
        /// <param name="index">TMRテーブルインデックス</param>
        public override string FreqTableName(int index)
        {
            // Uses a three-digit decimal index, e.g. 10 gives "L_MID_TimerTab010".
            return string.Format("L_MID_TimerTab{0:D3}", index);
        }

        /// <summary>
        /// NOP出力
        /// </summary>
        /// <param name="times">繰り返し回数</param>
        public override void PrintNop(int times)
        {
            // The count comment is written even when times is zero. Only the DW line is skipped in
            // that case.
            StreamWriter.WriteLine(string.Format(";NOP Count:0x{0:X}", times));
            if (times == 0)
                return;

            var sl = new List<string>();
            // Writes one "0x3FF" entry per count on a single comma-joined DW line, e.g. times 3
            // gives "DW 0x3FF,0x3FF,0x3FF".
            for (var i = 0; i < times; i++)
                sl.Add("0x3FF");

            var nops = string.Join(",", sl) ?? "";
            StreamWriter.Write("DW ");
            StreamWriter.WriteLine(nops);
        }

        /// <summary>
        /// 提供音色用データファイル出力
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <param name="isTail">テールデータであるかどうか</param>
        /// <param name="subPatch">提供音色情報</param>
        public override void PrintIncludeDataFile(string fileName, bool isTail, SubPatchDataBase subPatch)
        {
            // The head or tail encoding and size are chosen by isTail. The wave mode is the same
            // for both.
            VoiceEncodingAlgorithm encode = isTail == false ? subPatch.HeadAudioSourceEncodeMode : subPatch.TailAudioSourceEncodeMode;
            var sourceMode = subPatch.UsedWaveMode;
            var length = isTail == false ? subPatch.HeadWaveRomSizeByte : subPatch.TailWaveRomSizeByte;

            StreamWriter.Write("#includata \"{0}\"", fileName);
            // The trailing comment gives the length in 16-bit words, so a byte size of 0x200 is
            // shown as 0x100.
            StreamWriter.Write($"  ;{encode}, EnvelopeMode :{sourceMode}, Length(WORD) :0x{length / 2:X}");
            StreamWriter.WriteLine("");
        }

        /// <summary>
        /// Writes one DW line for each triple of values in every group, under a header for the
        /// group's octave. Each group's count is taken to be a multiple of three, because indexing
        /// runs to i + 2.
        /// </summary>
        internal void PrintFreqTable(AbstractFreqTableBase freqTable)
        {
            // Octave numbering starts at 1 and advances for every group, skipped or not, so the
            // headers keep the group's position.
            var octave = 1;

            foreach (var phFreqGroup in freqTable.FreqGroups)
            {
                // A group with no non-zero value writes nothing, not even its header.
                if (phFreqGroup.Where(_freqValue => _freqValue != 0).Any() == false)
                {
                    octave++;
                    continue;
                }
                StreamWriter.WriteLine(";======================= Octave: " + octave);

                for (var i = 0; i < phFreqGroup.Count; i += 3)
                {
                    var sb = new StringBuilder("DW ");
                    // The fields named high, mid and low take bits 8-10 of the first, second and
                    // third value of the triple. lowByte, midByte and Highbyte take their low 8
                    // bits, also in that order.
                    var high = (phFreqGroup[i + 0] & 0x700) >> 8;
                    var mid = (phFreqGroup[i + 1] & 0x700) >> 8;
                    var low = (phFreqGroup[i + 2] & 0x700) >> 8;

                    var lowByte = phFreqGroup[i + 0] & 0xFF;
                    var midByte = phFreqGroup[i + 1] & 0xFF;
                    var Highbyte = phFreqGroup[i + 2] & 0xFF;

                    //''feb2023, NY-5+仕様変更対応, DW値算出変更
                    if (phFreqGroup[i + 0] == -1)
                    {
                        high = 0;
                        lowByte = 0;
                    }
                    if (phFreqGroup[i + 1] == -1)
                    {
                        mid = 0;
                        midByte = 0;
                    }
                    if (phFreqGroup[i + 2] == -1)
                    {
                        low = 0;
                        Highbyte = 0;
                    }
                    // Packs the three 3-bit fields into bits 7-9, 4-6 and 0-2. For example, 0x123,
                    // 0x456 and 0x789 give 0x3C1, and the line is "DW 0x03C1, 0x0023, 0x0056,
                    // 0x0089".
                    var dwValue = ((low << 7) & 0x380) | ((mid << 4) & 0x70) | ((high) & 0x7);
                    sb.Append($"0x{dwValue:X4}");
                    sb.Append(", ");
                    sb.Append($"0x{lowByte:X4}");
                    sb.Append(", ");
                    sb.Append($"0x{midByte:X4}");
                    sb.Append(", ");
                    sb.Append($"0x{Highbyte:X4}");

                    //''feb2023, NY-5+仕様変更対応, コメント出力追加
                    StreamWriter.Write(sb.ToString());
                    // Any -1 in the triple gets an inline comment on the same line, so the marker
                    // stays with the zeroed word.
                    if (phFreqGroup[i + 0] == -1 || phFreqGroup[i + 1] == -1 || phFreqGroup[i + 2] == -1)
                    {
                        StreamWriter.Write(" ;TMR cannot be calculated.");
                    }
                    StreamWriter.WriteLine();
                }
                octave++;
            }
        }

        internal void PrintInstSubPatchInfoTable(PitchRange pitchRange, bool hasNext, SubPatchDataBase patchBase)
        {
            // The last flag goes in bit 8 and is 1 only when no sub-patch follows.
            var last = hasNext ? 0 : 1;
            // The octave is pitch / 12 - 2, so pitch 72 gives 4 and is shown as octave 5 in the
            // comment. Pitches below 24 give a negative octave, and the 0x07 mask keeps only its
            // low three bits.
            var maxOctave = pitchRange.MaxPitch / 12 - 2;
            var minOctave = pitchRange.MinPitch / 12 - 2;

            var maxPitch = pitchRange.MaxPitch;
            var minPitch = pitchRange.MinPitch;

            // Both flags are 0 in their named mode and 1 otherwise: isSustain is 0 only for
            // Sustain, and isTail is 0 only for Body.
            var isSustain = patchBase.UsedWaveMode == SourceWaveMode.Sustain ? 0 : 1;
            var isTail = patchBase.UsedWaveMode == SourceWaveMode.Body ? 0 : 1;

            // First word layout: last flag in bit 8, the Pitch result for the max pitch in bits
            // 4-7, and the max octave in bits 0-2.
            var patchInfo = (ushort)((last << 8 & 0x100) | (Pitch(maxPitch) << 4 & 0x0F0) | (maxOctave & 0x07));

            PrintDwData(patchInfo, $"Last: {last}", $"max pitch: {Utils.Services.GetPitchText(maxPitch)}{maxOctave + 1}({maxPitch})");


            // Second word layout: isTail in bit 9, isSustain in bit 8, then the min pitch and min
            // octave in the same fields as the first word.
            var patchInfo2 = (ushort)((isTail << 9 & 0x200) | isSustain << 8 & 0x100 | (Pitch(minPitch) << 4 & 0x0F0) | (minOctave & 0x07));


            PrintDwData(patchInfo2, $"Mode: {patchBase.UsedWaveMode}", $"min pitch: {Utils.Services.GetPitchText(minPitch)}{minOctave + 1}({minPitch})");
        }

        /// <summary>
        /// The words are written as text expressions with the label names filled in, so the
        /// addresses come from the labels wherever this output is processed. The first word packs
        /// the high1 part of four labels. Each table then gets two words: the low and mid parts,
        /// each joined with two bits of its high0 part in bits 8-9.
        /// </summary>
        internal void PrintDwSubPatchTableAddress(string headTableName, string tailTableName, string envTableName, AbstractFreqTableBase freqTable)
        {
            // Derives the timer-table label from the table's index with the same format
            // FreqTableName uses for its own label.
            var freqTableName = FreqTableName(freqTable.Index);

            //' Head or Tail Env FreqTable 34,35,36,37 bit 
            PrintDwData($"(((high1 {tailTableName} & 0x3) << 8) | ((high1 {headTableName} & 0x3) << 4) | ((high1 {envTableName} & 0x3) << 2) | (high1 {freqTableName} & 0x3))", "Head | Tail | Env | TMR table address");

            //'FreqTable 0 - 2 bit
            PrintDwData($"(((high0 {freqTableName} & 0x3) << 8) | (low {freqTableName}))", $"TMR table address");
            //'FreqTable 2 - 4 bit
            PrintDwData($"(((high0 {freqTableName} & 0xC) << 6) | (mid {freqTableName}))", $"TMR table address");
            //'EnvAddress 0 - 2 bit
            PrintDwData($"(((high0 {envTableName} & 0x3) << 8) | (low {envTableName}))", $"Env table addrss");
            //'EnvAddress 2 - 4 bit
            PrintDwData($"(((high0 {envTableName} & 0xC) << 6) | (mid {envTableName}))", $"Env table addrss");
            //'Head Address0 - 2 bit   bit
            PrintDwData($"(((high0 {headTableName} & 0x3) << 8) | (low {headTableName}))", $"Head table address");
            //'Head Address 2 - 4 bit
            PrintDwData($"(((high0 {headTableName} & 0xC) << 6) | (mid {headTableName}))", $"Head table address");
            //'Tail Address 0 - 2 bit
            PrintDwData($"(((high0 {tailTableName} & 0x3) << 8) | (low {tailTableName}))", $"Tail table address");
            //'Tail Address 2 - 4 bit
            PrintDwData($"(((high0 {tailTableName} & 0xC) << 6) | (mid {tailTableName}))", $"Tail table address");
        }

        /// <summary>
        /// Works like the instrument sub-patch address layout, but the mode flags and drum
        /// frequency are written into the first two words as decimal numbers. For example,
        /// drumFreqValue 0x2A5 puts 2 in the first word and 165 in the second.
        /// </summary>
        internal void PrintDrumSubPatchInfoTable(SubPatchDataBase patchBase, int drumFreqValue, string headTableName, string tailTableName, string envTableName)
        {
            var isSustain = patchBase.UsedWaveMode == SourceWaveMode.Sustain ? 0 : 1;
            var isTail = patchBase.UsedWaveMode == SourceWaveMode.Body ? 0 : 1;

            // isTail lands in bit 7 and isSustain in bit 6, written as 0 or 128 and 0 or 64. Bits
            // 8-10 of the frequency form the low three bits.
            var patchInfo = $"(((high1 {tailTableName} & 0x3) << 8) | {isTail << 7 & 0x80} | {isSustain << 6 & 0x40} | ((high1 {headTableName} & 0x3) << 4) | {(drumFreqValue & 0x700) >> 8})";
            PrintDwData(patchInfo);

            var patchInfo2 = $"(((high1 {envTableName} & 0x3) << 8) | {drumFreqValue & 0xFF})";
            PrintDwData(patchInfo2);

            //'EnvAddress 0 - 2 bit
            PrintDwData($"(((high0 {envTableName} & 0x3) << 8) | (low {envTableName}))", $"Env table addrss");
            //'EnvAddress 2 - 4 bit
            PrintDwData($"(((high0 {envTableName} & 0xC) << 6) | (mid {envTableName}))", $"Env table addrss");

            //'Head Address0 - 2 bit   bit
            PrintDwData($"(((high0 {headTableName} & 0x3) << 8) | (low {headTableName}))", $"Head table address");
            //'Head Address 2 - 4 bit
            PrintDwData($"(((high0 {headTableName} & 0xC) << 6) | (mid {headTableName}))", $"Head table address");

            //'Tail Address 0 - 2 bit
            PrintDwData($"(((high0 {tailTableName} & 0x3) << 8) | (low {tailTableName}))", $"Tail table address");
            //'Tail Address 2 - 4 bit
            PrintDwData($"(((high0 {tailTableName} & 0xC) << 6) | (mid {tailTableName}))", $"Tail table address");
        }
    }
}
