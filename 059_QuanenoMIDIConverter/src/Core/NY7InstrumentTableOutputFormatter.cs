/*
 * Writes assembler DW lines for instrument tables. It covers table addresses split across two
 * words, frequency (PH) tables packed four words per three values, a patch's pitch-range words,
 * and vibrato parameter words. Every method writes straight to the shared StreamWriter or through
 * the inherited PrintDwData. Output order therefore follows call order, and the caller sets the
 * table layout.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Utils;
using Quaneno.QFile;
using System;
using System.Linq;
using System.Text;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// 定義音色表輸出格式化器類別。
    /// </summary>
    internal class NY7InstrumentTableOutputFormatter : AbstractInstrumentTableOutputFormatter
    {
        /// <summary>
        /// 初始化一個指定輸出檔案、接收用戶選項之定義音色表輸出格式化器類別。
        /// </summary>
        /// <param name="outStream">輸出檔案串流。</param>
        /// <param name="config">MIDI轉換器設定值。</param>
        internal NY7InstrumentTableOutputFormatter(System.IO.Stream outStream, AbstractQMidiConfig config)
            : base(outStream, config)
        {
        }

        /// <summary>
        /// 輸出指定表格(巴墨)名稱之音色表。
        /// </summary>
        /// <param name="tableName">要輸出音色表的表格名稱。</param>
        internal void PrintInstrumentTable(string tableName)
        {
            // The address becomes two words. The first holds mid0 above bit 8, low1 at bits 4–7
            // and low0 in the low nibble. The second holds high1, high0 and mid1 in the same
            // positions.
            PrintDwData(string.Format("(((mid0 {0}) << 8) | ((low1 {0}) << 4) | (low0 {0}))", tableName));
            PrintDwData(string.Format("(((high1 {0}) << 8) | ((high0 {0}) << 4) | (mid1 {0}))", tableName));
        }

        /// <summary>
        /// Splits the value into its top nibble and low 12 bits, so 0x1234 gives "DW 0x0001,
        /// 0x0234". Bits above 15 are masked away, and values above 16383 also get the range note.
        /// </summary>
        internal void PrintFreqDrumTable(int drumFreqValue)
        {
            var bit4 = (ushort)(((drumFreqValue) & 0xF000) >> 12);
            var bit12 = (ushort)(((drumFreqValue) & 0x0FFF));
            var sb = new StringBuilder("DW ");
            sb.Append(string.Format("0x{0:X4}", bit4));
            sb.Append(", ");
            sb.Append(string.Format("0x{0:X4}", bit12));
            StreamWriter.Write(sb.ToString());
            if (drumFreqValue > 16383)
            {
                StreamWriter.Write("  ; PH out of range");
            }
            StreamWriter.WriteLine();
        }

        /// <summary>
        /// 輸出指定FreqTable物件(IDB 7.0版之頻率表結構)。
        /// </summary>
        /// <param name="freqTable"></param>
        internal void PrintFreqTable(AbstractFreqTable freqTable)
        {
            // The octave label starts at 1 and also advances for skipped groups, so each label
            // keeps its group's position.
            int index = 1;
            var physicalRelativeFrequencyMaxValue = 16383;
            foreach (var item in freqTable.FreqGroups)
            {
                bool isEmpty = true;
                // A group counts as empty only when every value is zero, and an empty group writes
                // nothing, not even its header.
                foreach (var phValue in item.Where(phValue => phValue != 0))
                {
                    isEmpty = false;
                }
                if (isEmpty)
                {
                    index += 1;
                    continue;
                }
                StreamWriter.WriteLine(";======================= Octave: " + index.ToString());
                // Rows take three values at a time, so a group's count must be a multiple of
                // three, or item[count + 1] or item[count + 2] throws.
                for (int count = 0; count < item.Count; count += 3)
                {
                    var sb = new StringBuilder("DW ");
                    // A value at or above 16383 is written as zero. The range note is added only
                    // when some value is above 16383.
                    var outOfRange = (item[count] > physicalRelativeFrequencyMaxValue || item[count + 1] > physicalRelativeFrequencyMaxValue || item[count + 2] > physicalRelativeFrequencyMaxValue);
                    var ph0 = item[count] < physicalRelativeFrequencyMaxValue ? item[count] : 0;
                    var ph1 = item[count + 1] < physicalRelativeFrequencyMaxValue ? item[count + 1] : 0;
                    var ph2 = item[count + 2] < physicalRelativeFrequencyMaxValue ? item[count + 2] : 0;
                    // The helper is called with 12, 13 and a shift of 8, 4 or 0, giving ph2, ph1
                    // and ph0 their own nibble of the control word, ph2 highest.
                    var phWord = Services.GetBitRangeAndShift(ph2, 12, 13, 8)
                                    | Services.GetBitRangeAndShift(ph1, 12, 13, 4)
                                    | Services.GetBitRangeAndShift(ph0, 12, 13, 0);
                    // A zero value sets 0x4 within its own nibble (0x0004, 0x0040, 0x0400), so a
                    // zeroed entry stays marked in the control word.
                    if (ph0 == 0)
                    {
                        phWord |= 0x0004;
                    }
                    if (ph1 == 0)
                    {
                        phWord |= 0x0040;
                    }
                    if (ph2 == 0)
                    {
                        phWord |= 0x0400;
                    }
                    sb.Append(string.Format("0x{0:X4}", phWord));
                    sb.Append(", ");
                    // The low 12 bits of each value follow as separate words, making each row four
                    // words: control, ph0, ph1, ph2.
                    sb.Append(string.Format("0x{0:X4}", (ph0 & 0x0FFF)));
                    sb.Append(", ");
                    sb.Append(string.Format("0x{0:X4}", (ph1 & 0x0FFF)));
                    sb.Append(", ");
                    sb.Append(string.Format("0x{0:X4}", (ph2 & 0x0FFF)));
                    StreamWriter.Write(sb.ToString());
                    if (outOfRange)
                    {
                        StreamWriter.Write("  ; PH out of range");
                    }
                    StreamWriter.WriteLine();
                }
                index += 1;
            }
        }

        /// <summary>
        /// 輸出指定音域、是否還有下一個子音色、是否為打擊樂之音高選擇器訊息。
        /// </summary>
        /// <param name="pitchRange">音域範圍。</param>
        /// <param name="hasNext">是否還有下一個子音色。</param>
        /// <param name="isPercussion">是否為打擊樂。</param>
        internal void PrintPatchInfo(PitchRange pitchRange, bool hasNext, bool isPercussion, SubPatchDataBase patchBase)
        {
            // Last is 1 only when no sub-patch follows this one.
            int last = hasNext ? 0x0 : 0x1;
            // Octave is pitch / 12, minus 2 for melodic patches. MaxPitch 60 gives 5, then 3, and
            // the label adds 1 back to show 4. Melodic pitches below 24 give a negative octave,
            // which the 0x0007 mask turns into 7 for -1.
            int maxOctave = isPercussion ? (pitchRange.MaxPitch / 12) : (pitchRange.MaxPitch / 12) - 2; //最高音的八度基數(MIDI轉IDB的音域向上位移兩格八度音)
            int minOctave = isPercussion ? (pitchRange.MinPitch / 12) : (pitchRange.MinPitch / 12) - 2; //最低音的八度基數(MIDI轉IDB的音域向上位移兩格八度音)
            int maxPitch = pitchRange.MaxPitch;
            int minPitch = pitchRange.MinPitch;
            // Quality is 0 for 8-bit linear PCM and 3 for any other encoding, filling bits 10–11
            // of the high word.
            var quality = patchBase.HeadAudioSourceEncodeMode == VoiceEncodingAlgorithm.LINEAR_PCM_8 ? 0x0 : 0x3;
            // Each mode bit is 0 only for its matching wave mode: amplitude-and-frequency for
            // mode16Bits, amplitude-only for mode8Bits.
            var mode16Bits = patchBase.UsedWaveMode == SourceWaveMode.AmplitudeAndFrequency ? 0x0 : 0x1;
            var mode8Bits = patchBase.UsedWaveMode == SourceWaveMode.AmplitudeOnly ? 0x0 : 0x1;
            var vibratoEnabled = patchBase.Vibrato.IsEnabled ? 0x1 : 0x0;
            // High word layout: quality in bits 10–11, mode16Bits in bit 9, last in bit 8,
            // Pitch(maxPitch) in bits 4–7, octave in bits 0–2. Quality 3, last 1 and octave 3 give
            // 0x0D03 plus the pitch nibble.
            ushort high = (ushort)((quality << 10 & 0x0C00) | (mode16Bits << 9 & 0x0200) | (last << 8 & 0x0100)
                                    | (Pitch(maxPitch) << 4 & 0x00F0) | (maxOctave & 0x0007));
            PrintDwData(high, $"max pitch: {Services.GetPitchText(maxPitch)}{(isPercussion ? maxOctave : (maxOctave + 1))}({maxPitch}) Quality : {patchBase.HeadAudioSourceEncodeMode} Mode : {patchBase.UsedWaveMode}",
                              $"Last: {last}");
            // Low word layout: vibrato in bit 9, mode8Bits in bit 8, Pitch(minPitch) in bits 4–7,
            // octave in bits 0–2.
            ushort low = (ushort)((vibratoEnabled << 9 & 0x0200) | (mode8Bits << 8 & 0x0100)
                                    | (Pitch(minPitch) << 4 & 0x00F0) | (minOctave & 0x0007));
            PrintDwData(low, $"min pitch: {Services.GetPitchText(minPitch)}{(isPercussion ? minOctave : (minOctave + 1))}({minPitch}) Vibrato: {vibratoEnabled}");
        }

        /// <summary>
        /// 輸出指定一般頻率表或打擊頻率表物件之音頻率表記憶體位址。
        /// </summary>
        /// <param name="freqTable">頻率表物件。</param>
        /// <param name="drumIndex">打擊頻率表索引值。</param>
        internal void PrintDwFreqTableAddress(AbstractFreqTableBase freqTable, int drumIndex)
        {
            // Drum tables are named by the drumIndex argument, and other tables by their own
            // Index.
            var freqTableName = freqTable is AbstractDrumFreqTable
                              ? PercussionFreqTableNameWithIndex(drumIndex) : FreqTableName(freqTable.Index);
            // This is the same two-word address split as PrintInstrumentTable, with a comment
            // added to each line.
            PrintDwData($"(((mid0 {freqTableName}) << 8) | ((low1 {freqTableName}) << 4) | (low0 {freqTableName}))", "PH table address");
            PrintDwData($"(((high1 {freqTableName}) << 8) | ((high0 {freqTableName}) << 4) | (mid1 {freqTableName}))", "PH table address");
        }

        /// <summary>
        /// 輸出指定表格(巴墨)名稱之音量表。
        /// </summary>
        /// <param name="envTableName">要輸出音量表的表格名稱。</param>
        internal void PrintDwEnvTableAddress(string envTableName)
        {
            PrintDwData($"(((mid0 {envTableName}) << 8) | ((low1 {envTableName}) << 4) | (low0 {envTableName}))", "env table addrss");
            PrintDwData($"(((high1 {envTableName}) << 8) | ((high0 {envTableName}) << 4) | (mid1 {envTableName}))", "env table addrss");
        }

        /// <summary>
        /// This uses the same two-word address split, labelled as the tail table address.
        /// </summary>
        internal void PrintDwTailTableAddress(string tailTableName)
        {
            PrintDwData($"(((mid0 {tailTableName}) << 8) | ((low1 {tailTableName}) << 4) | (low0 {tailTableName}))", "tail table address");
            PrintDwData($"(((high1 {tailTableName}) << 8) | ((high0 {tailTableName}) << 4) | (mid1 {tailTableName}))", "tail table address");
        }

        internal void PrintDwHeadTableAddress(string headTableName)
        {
            PrintDwData($"(((mid0 {headTableName}) << 8) | ((low1 {headTableName}) << 4) | (low0 {headTableName}))", "head table address");
            PrintDwData($"(((high1 {headTableName}) << 8) | ((high0 {headTableName}) << 4) | (mid1 {headTableName}))", "head table address");
        }

        internal void PrintDwVibratoTable(SubPatchDataBase subPatchDataBase)
        {
            // Converts the vibrato delay into envelope service ticks, truncating toward zero. A
            // delay of 100 with a service time of 4 gives 25.
            int delay = (int)(subPatchDataBase.Vibrato.Delay / Config.EnvelopeServiceTime);
            int frequency = subPatchDataBase.Vibrato.Frequency;
            int depth = subPatchDataBase.Vibrato.Depth;
            // Frequency must be 1–10, depth 1–8 and delay non-negative, otherwise error E0010 is
            // thrown before anything is written.
            if (delay < 0 || frequency < 1 || frequency > 10 || depth < 1 || depth > 8)
            {
                throw new Exception(MessageServices.GetMaessage(Collection.MidiErrorCode.E0010)); //E0010: 顫音器設定值超過指定範圍。
            }
            // Target depth is depth * 2 - 1, so depth 8 gives 15, the largest value for its 4-bit
            // field.
            int maxVoicePhaseLength = depth * 2;
            // The collection is indexed from zero, hence depth - 1 and frequency - 1.
            VibratoOutputData vibratoConfigs = new VibratoCollection().GetVibratoParameter(subPatchDataBase.Vibrato.Depth - 1, subPatchDataBase.Vibrato.Frequency - 1);
            int phaseCount = vibratoConfigs.RealCountIndex;
            int phaseDifference = vibratoConfigs.RealDifferenceIndex;
            int targetPhaseDepth = maxVoicePhaseLength - 1;
            // Clamps keep the fields in range: count at least 1, difference at most 15 (4 bits)
            // and delay at most 1023 (10 bits).
            if (phaseCount <= 0)
            {
                phaseCount = 1;
            }
            if (phaseDifference > 15)
            {
                phaseDifference = 15;
            }
            if (delay > 1023)
            {
                delay = 1023;
            }
            // First word: bits 4–5 of the count go to bits 10–11, and delay fills bits 0–9. Counts
            // above 63 lose their higher bits. Count 20 (0x14) with delay 25 gives 0x0419.
            ushort vibName0 = (ushort)(((phaseCount & 0x30) >> 4) << 10 & 0xC00 | delay & 0x3FF);
            PrintDwData(vibName0, $"Count:{phaseCount} Delay:{delay}");
            // Second word: target in bits 8–11, difference in bits 4–7, and the count's low nibble
            // in bits 0–3. Depth 3 (target 5), difference 2 and count 20 give 0x0524.
            ushort vibName1 = (ushort)(targetPhaseDepth << 8 & 0xF00 | phaseDifference << 4 & 0xF0 | phaseCount & 0x0F);
            PrintDwData(vibName1, $"Target:{targetPhaseDepth} Difference:{phaseDifference}");
        }
    }
}
