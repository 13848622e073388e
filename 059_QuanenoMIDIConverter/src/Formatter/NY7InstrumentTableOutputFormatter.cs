/*
 * Writes NY7 instrument tables as assembler text with a different word layout from NY6. Addresses
 * take two words built from six label pieces at shifts 0, 4 and 8. PH entries carry 12 low bits
 * plus a zero flag. Patch info adds quality and vibrato fields. PrintDwVibratoTable checks the
 * patch's vibrato settings, looks up count and difference in VibratoTable, and packs them with the
 * delay into two words. Callers choose the order in which these words appear.
 */
using System;
using System.Text;
using System.Linq;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Idb2.MetaData;

namespace Quaneno.MIDIConverter.Formatter
{
    class NY7InstrumentTableOutputFormatter : absInstrumentTableOutputFormatter
    {
        public NY7InstrumentTableOutputFormatter(System.IO.Stream outStream)
            : base(outStream)
        {
        }

        public void PrintInstrumentTable(string tableName)
        {
            // The first word holds mid0 at shift 8, low1 at 4 and low0 at 0. The second holds
            // high1, high0 and mid1 at the same shifts. The four Dw*Address methods below emit the
            // same pair for their labels.
            PrintDwData(string.Format("(((mid0 {0}) << 8) | ((low1 {0}) << 4) | (low0 {0}))", tableName));
            PrintDwData(string.Format("(((high1 {0}) << 8) | ((high0 {0}) << 4) | (mid1 {0}))", tableName));
        }

        public void PrintFreqDrumTable(int drumFreqValue)
        {
            // L keeps bits 12–15 and R bits 0–11, so 0x1234 gives "DW 0x0001, 0x0234". Values
            // above 0x3FFF are annotated but written unchanged.
            ushort L = (ushort)((drumFreqValue & 0xF000) >> 12);
            ushort R = (ushort)(drumFreqValue & 0xFFF);
            StringBuilder sb = new StringBuilder("DW ");
            sb.Append(string.Format("0x{0:X4}", L));
            sb.Append(", ");
            sb.Append(string.Format("0x{0:X4}", R));
            StreamWriter.Write(sb.ToString());
            if (drumFreqValue > 0x3FFF)
            {
                StreamWriter.Write("  ; PH out of range");
            }
            StreamWriter.WriteLine();
        }

        public void PrintFreqTable(FreqTable freqTable)
        {
            // This walks the groups the same way as the NY6 table: all-zero groups are skipped but
            // still advance the octave number, and each group is read in threes.
            int octave = 1;
            int maxPitch = Constants.NY7MaxPhValue;

            foreach (var freqGroup in freqTable.FreqGroups)
            {
                // const 0
                bool constFreqTable = true;
                foreach (var phValue in freqGroup.Where(phValue => phValue != 0))
                {
                    constFreqTable = false;
                    break;
                }
                if (constFreqTable)
                {
                    octave++;
                    continue;
                }

                // non const ph octave
                StreamWriter.WriteLine(";======================= Octave: " + octave);

                for (int i = 0; i < freqGroup.Count; i = i + 3)
                {
                    StringBuilder sb = new StringBuilder("DW ");
                    bool OutOfRange = freqGroup[i] > maxPitch || freqGroup[i + 1] > maxPitch || freqGroup[i + 2] > maxPitch;
                    int freqValue1 = freqGroup[i] < maxPitch ? freqGroup[i] : 0;
                    int freqValue2 = freqGroup[i + 1] < maxPitch ? freqGroup[i + 1] : 0;
                    int freqValue3 = freqGroup[i + 2] < maxPitch ? freqGroup[i + 2] : 0;

                    // Range 12–13 of each value goes into the header at shifts 0, 4 and 8. The
                    // words that follow keep the low 12 bits (mask 0xFFF).
                    int valueH =
                        (UtilityMethod.GetBitRangeAndShift(freqValue3, 12, 13, 8) |
                         UtilityMethod.GetBitRangeAndShift(freqValue2, 12, 13, 4) |
                         UtilityMethod.GetBitRangeAndShift(freqValue1, 12, 13, 0));

                    // A zero entry sets its PHFL bit, bit 2, 6 or 10 for the first, second or
                    // third value. This includes entries zeroed for being out of range. Values 0,
                    // 0x500, 0x500 give a header of 0x004.
                    if (freqValue1 == 0)
                    {
                        valueH |= 1 << 2; // R0 : PHFL
                    }
                    if (freqValue2 == 0)
                    {
                        valueH |= 1 << 6; // R1 : PHFL
                    }
                    if (freqValue3 == 0)
                    {
                        valueH |= 1 << 10; // H2 : PHFL
                    }

                    sb.Append(string.Format("0x{0:X4}", valueH));
                    sb.Append(", ");
                    sb.Append(string.Format("0x{0:X4}", freqValue1 & 0xFFF));
                    sb.Append(", ");
                    sb.Append(string.Format("0x{0:X4}", freqValue2 & 0xFFF));
                    sb.Append(", ");
                    sb.Append(string.Format("0x{0:X4}", freqValue3 & 0xFFF));

                    StreamWriter.Write(sb.ToString());

                    if (OutOfRange)
                    {
                        StreamWriter.Write("  ; PH out of range");
                    }

                    StreamWriter.WriteLine();
                }
                octave++;
            }
        }

        /// <summary>
        /// Writes two words. The max word holds quality, mode, last, mapped pitch and octave. The
        /// min word holds vibrato, modeH, mapped pitch and octave. Octaves follow MaxPitch / 12,
        /// minus 2 for melodic patches, with the low three bits kept.
        /// </summary>
        public void PrintPatchInfo(
            PitchRange pitchRange,
            bool hasNext,
            bool isPercussion,
            SubPatchMode subPatchMode,
            PatchBase patchBase)
        {
            // 0.MaxPitch
            // 1.Last
            // 2.Vibrato
            // 3.mode
            // 4.Quality
            // 5.minPitch
            // 6.(res)
            // 7.(res)

            int last = hasNext ? 0 : 1;
            int maxPitch = isPercussion ? pitchRange.MaxPitch / 12 : pitchRange.MaxPitch / 12 - 2;
            int minPitch = isPercussion ? pitchRange.MinPitch / 12 : pitchRange.MinPitch / 12 - 2;
            int realMaxPitch = pitchRange.MaxPitch;
            int realMinPitch = pitchRange.MinPitch;
            // Quality is 0 for High sub-patches and 3 for any other mode, stored in bits 10–11.
            int quarity = subPatchMode == SubPatchMode.High ? 0 : 3;
            int mode = patchBase.UsedWaveMode == PatchBase.SourceWaveMode.Linear ? 0 : 1;
            int modeH = patchBase.UsedWaveMode == PatchBase.SourceWaveMode.LinearReverse ? 0 : 1;

            int vibrato = patchBase.HasVibrato ? 1 : 0;

            // Bits 10–11 hold quality, 9 mode, 8 last, 4–7 Pitch() and 0–2 the octave. A melodic,
            // High, Linear, last patch with MaxPitch 72 gives 0x100 | Pitch(72) << 4 | 4.
            ushort maxPitchValue =
                (ushort)(
                    quarity << 10 & 0xC00 |
                    mode << 9 & 0x200 |
                    last << 8 & 0x100 |
                    Pitch(realMaxPitch) << 4 & 0xF0
                    | maxPitch & 0x7
                    );

            PrintDwData(maxPitchValue,
                string.Format("max pitch: {0}{1}({2}) Quality : {3} Mode : {4}",
                PitchConvertTable.GetPitchText(realMaxPitch), isPercussion ? maxPitch : maxPitch + 1, realMaxPitch,
                subPatchMode,
                patchBase.UsedWaveMode
                ),
                string.Format("Last: {0}", last));

            // Bit 9 holds vibrato, bit 8 modeH (0 only for LinearReverse), bits 4–7 Pitch() and
            // bits 0–2 the octave.
            ushort minPitchValue =
                (ushort)(
                    vibrato << 9 & 0x200
                    | modeH << 8 & 0x100
                    | Pitch(realMinPitch) << 4 & 0xF0
                    | minPitch & 0x7
                    );

            PrintDwData(minPitchValue,
                string.Format("min pitch: {0}{1}({2}) Vibrato: {3}",
                            PitchConvertTable.GetPitchText(realMinPitch), isPercussion ? minPitch : minPitch + 1, realMinPitch, vibrato
                            ));
        }

        public void PrintDwFreqTableAddress(FreqTable freqTable, int drumIndex)
        {
            string freqTableName = (freqTable is DrumFreqTable) ? PercussionFreqTableNameWithIndex(drumIndex) : FreqTableName(freqTable.Index);
            PrintDwData(string.Format("(((mid0 {0}) << 8) | ((low1 {0}) << 4) | (low0 {0}))", freqTableName), "PH table address");
            PrintDwData(string.Format("(((high1 {0}) << 8) | ((high0 {0}) << 4) | (mid1 {0}))", freqTableName), "PH table address");
        }

        public void PrintDwEnvTableAddress(string envTableName)
        {
            PrintDwData(string.Format("(((mid0 {0}) << 8) | ((low1 {0}) << 4) | (low0 {0}))", envTableName), "env table addrss");
            PrintDwData(string.Format("(((high1 {0}) << 8) | ((high0 {0}) << 4) | (mid1 {0}))", envTableName), "env table addrss");
        }

        public void PrintDwTailTableAddress(string tailTableName)
        {
            PrintDwData(string.Format("(((mid0 {0}) << 8) | ((low1 {0}) << 4) | (low0 {0}))", tailTableName), "tail table address");
            PrintDwData(string.Format("(((high1 {0}) << 8) | ((high0 {0}) << 4) | (mid1 {0}))", tailTableName), "tail table address");
        }

        public void PrintDwHeadTableAddress(string headTableName)
        {
            PrintDwData(string.Format("(((mid0 {0}) << 8) | ((low1 {0}) << 4) | (low0 {0}))", headTableName), "head table address");
            PrintDwData(string.Format("(((high1 {0}) << 8) | ((high0 {0}) << 4) | (mid1 {0}))", headTableName), "head table address");
        }

        /// <summary>
        /// Converts the delay to envelope service ticks, truncated by the cast. It throws before
        /// writing anything unless delay is at least 0, frequency is 1–10 and range is 1–8.
        /// </summary>
        public void PrintDwVibratoTable(PatchBase pathBase)
        {
            int vibratoDelay = (int)(pathBase.VibratoDelay / ConversionSettings.EnvelopeServiceTime);
            int vibratoFrequency = pathBase.VibratoFrequency;
            int vibratoRange = pathBase.VibratoRange;
            if (vibratoDelay < 0 ||
                vibratoFrequency < 1 || vibratoFrequency > 10 ||
                vibratoRange < 1 || vibratoRange > 8)
            {
                throw new Exception("Vibrato setting error.");
            }

            // The target is range × 2 − 1, so range 8 gives 15, the largest value bits 8–11 can
            // hold.
            int maxPhOffset = (vibratoRange * 2) ;
            // VibratoTable is indexed from zero, hence range − 1 and frequency − 1.
            VibratoOutputData vibratoOutputData = new VibratoTable().GetVibratoParameter(pathBase.VibratoRange - 1, vibratoFrequency - 1);

            // 書き込みデータはビットマスクされる為、あとの bit 見て、データが 0 だった時の書き込みに注意して書く。
            int tableCount = vibratoOutputData.RealCountIndex;
            int tableDiff = vibratoOutputData.RealDifferenceIndex;
            int maxPh = maxPhOffset - 1;

            // These clamps keep each field inside its mask: count at least 1, difference at most
            // 15, delay at most 0x3FF.
            if (tableCount <= 0)
            {
                tableCount = 1;
            }
            if (tableDiff > 15)
            {
                tableDiff = 15;
            }
            if (vibratoDelay > 0x3FF)
            {
                vibratoDelay = 0x3FF;
            }

            // Count is split across both words: its bits 4–5 go to bits 10–11 here and its low
            // four bits to the next word, so six bits of count are kept. Count 37 (0x25) with
            // delay 100 gives 0x800 | 0x64 = 0x864.
            ushort value12 = (ushort)((tableCount & 0x30) >> 4 << 10 & 0xC00 | vibratoDelay & 0x3FF);
            PrintDwData(value12, string.Format("Count:{0} Delay:{1}", tableCount, vibratoDelay));

            // Continuing with range 3 and difference 7: 5 << 8 | 7 << 4 | 5 = 0x575.
            ushort value34 = (ushort)(maxPh << 8 & 0xF00 | tableDiff << 4 & 0xF0 | tableCount & 0xF);
            PrintDwData(value34, string.Format("Target:{0} Difference:{1}", maxPh, tableDiff));
        }
    }
}
