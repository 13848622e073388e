/*
 * Writes NY6 instrument tables as assembler text, one dw or DW line per word, through the
 * StreamWriter inherited from absInstrumentTableOutputFormatter. PrintFreqTable packs PH values
 * three at a time into a header word plus three 10-bit words. PrintFreqDrumTable splits one drum
 * value into two words. PrintSubPatchInfoTable encodes pitch range, the last flag, wave mode and
 * ADPCM depths into three words. Address words are written as expressions over labels, so the
 * assembler works out the numbers.
 */
using System;
using System.Text;
using System.Linq;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Idb2.MetaData;

namespace Quaneno.MIDIConverter.Formatter
{
    class NY6InstrumentTableOutputFormatter : absInstrumentTableOutputFormatter
    {
        public NY6InstrumentTableOutputFormatter(System.IO.Stream outStream)
            : base(outStream)
        {
        }

        /// <summary>
        /// Emits three dw lines for the label and leaves the split of its address to the
        /// assembler's low, mid and high operators, in that order.
        /// </summary>
        public void PrintInstrumentTable(string tableName)
        {
            PrintDwData(string.Format("(low {0})", tableName));
            PrintDwData(string.Format("(mid {0})", tableName));
            PrintDwData(string.Format("(high {0})", tableName));
        }

        /// <summary>
        /// L keeps bits 10–11 shifted down and R keeps bits 0–9. For 0xABC this gives L = 2 and R =
        /// 0x2BC, written as "DW 0x0002, 0x02BC". Bits above 0xFFF appear in neither word, so such
        /// values are annotated.
        /// </summary>
        public void PrintFreqDrumTable(int drumFreqValue)
        {
            ushort L = (ushort)((drumFreqValue & 0xC00) >> 10);
            ushort R = (ushort)(drumFreqValue & 0x3FF);
            StringBuilder sb = new StringBuilder("DW ");
            sb.Append(string.Format("0x{0:X4}", L));
            sb.Append(", ");
            sb.Append(string.Format("0x{0:X4}", R));
            StreamWriter.Write(sb.ToString());
            if (drumFreqValue > 0xFFF)
            {
                StreamWriter.Write("  ; PH out of range");
            }
            StreamWriter.WriteLine();
        }

        /// <summary>
        /// Octave counts every group, skipped ones included, so each printed header matches the
        /// group's position. If the first group is all zero, the first header reads Octave: 2.
        /// Groups are read three values at a time, so each Count must be a multiple of three.
        /// </summary>
        public void PrintFreqTable(FreqTable freqTable)
        {
            int octave = 1;
            int maxPitch = Constants.NY6MaxPhValue;

            foreach (var freqGroup in freqTable.FreqGroups)
            {
                // const 0
                bool constFreqTable = true;
                // This only asks whether any value is non-zero. An all-zero group writes nothing,
                // not even its header.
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
                    // Out-of-range values are written as 0, so every line still carries three
                    // entries.
                    int freqValue1 = freqGroup[i] < maxPitch ? freqGroup[i] : 0;
                    int freqValue2 = freqGroup[i + 1] < maxPitch ? freqGroup[i + 1] : 0;
                    int freqValue3 = freqGroup[i + 2] < maxPitch ? freqGroup[i + 2] : 0;

                    // The header passes range 10–11 of the third, second and first value to
                    // GetBitRangeAndShift with shifts 8, 4 and 0. The three words after it keep
                    // each value's low 10 bits (mask 0x3FF).
                    int valueH =
                        (UtilityMethod.GetBitRangeAndShift(freqValue3, 10, 11, 8) |
                         UtilityMethod.GetBitRangeAndShift(freqValue2, 10, 11, 4) |
                         UtilityMethod.GetBitRangeAndShift(freqValue1, 10, 11, 0));

                    sb.Append(string.Format("0x{0:X4}", valueH));
                    sb.Append(", ");
                    sb.Append(string.Format("0x{0:X4}", freqValue1 & 0x3FF));
                    sb.Append(", ");
                    sb.Append(string.Format("0x{0:X4}", freqValue2 & 0x3FF));
                    sb.Append(", ");
                    sb.Append(string.Format("0x{0:X4}", freqValue3 & 0x3FF));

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
        /// Octave fields drop two octaves for melodic patches but not for percussion. MaxPitch 60
        /// gives 60/12 − 2 = 3 for an instrument (shown as 4 in the comment text) and 5 for a drum.
        /// Only the low three bits of the octave survive the &amp; 0x7 mask.
        /// </summary>
        public void PrintSubPatchInfoTable(
            PitchRange pitchRange,
            bool hasNext,
            bool isPercussion,
            SubPatchMode subPatchMode,
            PatchBase patchBase)
        {
            // 0.MaxPitch
            // 1.Last
            // 2.Refix
            // 3.modeT
            // 4.modeH
            // 5.minPitch
            // 6.(res)
            // 7.res(INTERPOLATION)
            int last = hasNext ? 0 : 1;
            int maxPitch = isPercussion ? pitchRange.MaxPitch / 12 : pitchRange.MaxPitch / 12 - 2;
            int minPitch = isPercussion ? pitchRange.MinPitch / 12 : pitchRange.MinPitch / 12 - 2;
            int realMaxPitch = pitchRange.MaxPitch;
            int realMinPitch = pitchRange.MinPitch;
            // modeT is 0 only for Linear and modeH is 0 only for LinearReverse; every other wave
            // mode sets both to 1.
            int modeT = patchBase.UsedWaveMode == PatchBase.SourceWaveMode.Linear ? 0 : 1;
            int modeH = patchBase.UsedWaveMode == PatchBase.SourceWaveMode.LinearReverse ? 0 : 1;
            // ADPCM 3, 2 and 1 bit map to 2, 1 and 0, and any other encoding keeps the default 2.
            // The tail switch uses the same mapping.
            int headAudioSourceEncodeMode = 2;
            switch (patchBase.HeadAudioSourceEncodeMode)
            {
                case Quaneno.Core.VoiceEncodingFactor.Adpcm3Bit:
                    headAudioSourceEncodeMode = 2;
                    break;
                case Quaneno.Core.VoiceEncodingFactor.Adpcm2Bit:
                    headAudioSourceEncodeMode = 1;
                    break;
                case Quaneno.Core.VoiceEncodingFactor.Adpcm1Bit:
                    headAudioSourceEncodeMode = 0;
                    break;
            }
            int tailAudioSourceEncodeMode = 2;
            switch (patchBase.TailAudioSourceEncodeMode)
            {
                case Quaneno.Core.VoiceEncodingFactor.Adpcm3Bit:
                    tailAudioSourceEncodeMode = 2;
                    break;
                case Quaneno.Core.VoiceEncodingFactor.Adpcm2Bit:
                    tailAudioSourceEncodeMode = 1;
                    break;
                case Quaneno.Core.VoiceEncodingFactor.Adpcm1Bit:
                    tailAudioSourceEncodeMode = 0;
                    break;
            }

            // Bit 9 holds modeH, bit 8 last, bits 4–7 the mapped pitch from Pitch(), and bits 0–2
            // the octave.
            ushort maxPitchWord =
                (ushort)(
                (modeH << 9 & 0x200) |
                (last << 8 & 0x100) |
                (Pitch(realMaxPitch) << 4 & 0xF0) |
                (maxPitch & 0x7)
                );
            PrintDwData(maxPitchWord,
                string.Format("max pitch: {0}{1}({2})", PitchConvertTable.GetPitchText(realMaxPitch), isPercussion ? maxPitch : maxPitch + 1, realMaxPitch),
                string.Format("Last: {0}", last));

            ushort minPitchWord =
                (ushort)(
                (Pitch(realMinPitch) << 4 & 0xF0) |
                (minPitch & 0x7)
                );
            PrintDwData(minPitchWord,
                string.Format("min pitch: {0}{1}({2})", PitchConvertTable.GetPitchText(realMinPitch), isPercussion ? minPitch : minPitch + 1, realMinPitch));

            // Bit 9 is modeT and bit 8 is always set (reported as Interpolation 1). Bits 6–7 hold
            // the tail depth and bits 4–5 the head depth. A Linear patch with a 3-bit head and a
            // 1-bit tail gives 0x100 | 0x20 = 0x120.
            int modeWord =
                ((ushort)((modeT << 9) & 0x200) | 0x100 | tailAudioSourceEncodeMode << 6 & 0xC0 | headAudioSourceEncodeMode << 4 & 0x30);
            PrintDwData(modeWord,
                string.Format("Mode: {0} Interpolation: {1} T-DEC: {2} H-DEC: {3}", patchBase.UsedWaveMode, 1, tailAudioSourceEncodeMode, headAudioSourceEncodeMode));
        }

        /// <summary>
        /// The first word packs the two high1 bits of the head, tail, env and PH labels at shifts
        /// 6, 4, 2 and 0. Each following pair holds one address: high0 bits 0–1 moved to bits 8–9
        /// over low, then high0 bits 2–3 moved to bits 8–9 over mid. Pairs go PH, env, tail, head,
        /// the reverse of the first word's order.
        /// </summary>
        public void PrintDwSubPatchTableAddress(
            string headTableName,
            string tailTableName,
            string envTableName,
            FreqTable freqTable,
            int drumIndex)
        {
            // A DrumFreqTable is named by drumIndex and any other table by its own Index, matching
            // the labels made by the shared name helpers.
            string freqTableName = (freqTable is DrumFreqTable) ? PercussionFreqTableNameWithIndex(drumIndex) : FreqTableName(freqTable.Index);
            PrintDwData(string.Format("(((high1 {0} & 0x3) << 6) | ((high1 {1} & 0x3) << 4) | ((high1 {2} & 0x3) << 2) | (high1 {3} & 0x3))",
                headTableName, tailTableName, envTableName, freqTableName),
                "Head | Tail | Env | PH table address");

            PrintDwData(string.Format("(((high0 {0} & 0x3) << 8) | (low {0}))", freqTableName), "PH table address");
            PrintDwData(string.Format("(((high0 {0} & 0xC) << 6) | (mid {0}))", freqTableName), "PH table address");

            PrintDwData(string.Format("(((high0 {0} & 0x3) << 8) | (low {0}))", envTableName), "Env table addrss");
            PrintDwData(string.Format("(((high0 {0} & 0xC) << 6) | (mid {0}))", envTableName), "Env table addrss");

            PrintDwData(string.Format("(((high0 {0} & 0x3) << 8) | (low {0}))", tailTableName), "Tail table address");
            PrintDwData(string.Format("(((high0 {0} & 0xC) << 6) | (mid {0}))", tailTableName), "Tail table address");

            PrintDwData(string.Format("(((high0 {0} & 0x3) << 8) | (low {0}))", headTableName), "Head table address");
            PrintDwData(string.Format("(((high0 {0} & 0xC) << 6) | (mid {0}))", headTableName), "Head table address");
        }
    }
}
