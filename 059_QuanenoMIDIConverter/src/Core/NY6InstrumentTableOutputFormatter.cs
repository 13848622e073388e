/*
 * Writes one instrument's tables as assembler DW lines to the output stream, using the base
 * formatter's StreamWriter and PrintDwData. Frequency values are split into 10-bit phase fields
 * and 2-bit octave fields. Sub-patch words pack the pitch range, wave mode and decoder codes into
 * bit fields. Table addresses are written as assembler expressions over the low, mid, high, high0
 * and high1 parts of a label, so the assembler resolves them. The class keeps no state of its own,
 * so the caller sets the order of the output.
 */
using Quaneno.Audio.Idb2;
using Quaneno.MIDIConverter.Utils;
using System.Linq;
using System.Text;

namespace Quaneno.MIDIConverter.Core
{
    internal class NY6InstrumentTableOutputFormatter : AbstractInstrumentTableOutputFormatter
    {
        internal NY6InstrumentTableOutputFormatter(System.IO.Stream outStream, AbstractQMidiConfig config)
            : base(outStream, config)
        { }

        /// <summary>
        /// Writes three words holding the low, mid and high parts of the label's address, in that
        /// order.
        /// </summary>
        internal void PrintInstrumentTable(string tableName)
        {
            PrintDwData("(low " + tableName + ")");
            PrintDwData("(mid " + tableName + ")");
            PrintDwData("(high " + tableName + ")");
            return;
        }

        internal void PrintFreqDrumTable(int drumFreqValue)
        {
            // Bits 10-11 become the octave word and bits 0-9 the phase word; e.g. 0x0A35 gives
            // 0x0002 and 0x0235. Bits above 11 are dropped, which is why such values get flagged
            // below.
            ushort phOct = (ushort)((drumFreqValue & 0x0C00) >> 10);
            ushort ph = (ushort)(drumFreqValue & 0x03FF);

            StringBuilder sb = new StringBuilder("DW ");

            sb.Append(string.Format("0x{0:X4}", phOct));
            sb.Append(", ");
            sb.Append(string.Format("0x{0:X4}", ph));

            StreamWriter.Write(sb.ToString());

            if (drumFreqValue > 0x0FFF)
            {
                StreamWriter.Write("  ; PH out of range");
            }
            StreamWriter.WriteLine();
        }

        internal void PrintFreqTable(AbstractFreqTableBase freqTable)
        {
            const int phMask = 0x0FFF;

            int octCount = 1;
            foreach (FreqGroup g in freqTable.FreqGroups)
            {
                // An octave group whose values are all zero writes nothing, yet octCount still
                // advances so later headings keep their true octave number.
                bool allPhValueIsZero = true;
                foreach (int phValue in g.Where(phValue => phValue != 0))
                {
                    allPhValueIsZero = false;
                }
                if (allPhValueIsZero) // drop this octave
                {
                    octCount++;
                    continue;
                }

                StreamWriter.WriteLine(";======================= Octave: " + octCount.ToString());
                // Each line takes the three consecutive values i, i+1 and i+2, so a group is read
                // in steps of three.
                for (int i = 0; i < g.Count; i += 3)
                {
                    StringBuilder sb = new StringBuilder("DW ");
                    // A value below 0x0FFF is kept and any other value is written as 0; a value
                    // above 0x0FFF also flags the line.
                    bool isOutOfRange = g[i] > phMask || g[i + 1] > phMask || g[i + 2] > phMask;
                    int ph1 = g[i] < phMask ? g[i] : 0;
                    int ph2 = g[i + 1] < phMask ? g[i + 1] : 0;
                    int ph3 = g[i + 2] < phMask ? g[i + 2] : 0;
                    // The three calls take ph3, ph2 and ph1 with bit range 10 to 11 and shift
                    // arguments 8, 4 and 0, and their results are ORed into one shared octave word
                    // that precedes the three 10-bit phases.
                    int ph1oct = Services.GetBitRangeAndShift(ph3, 10, 11, 8) |
                                 Services.GetBitRangeAndShift(ph2, 10, 11, 4) |
                                 Services.GetBitRangeAndShift(ph1, 10, 11, 0);

                    sb.Append(string.Format("0x{0:X4}", ph1oct));
                    sb.Append(", ");
                    sb.Append(string.Format("0x{0:X4}", ph1 & 0x03FF));
                    sb.Append(", ");
                    sb.Append(string.Format("0x{0:X4}", ph2 & 0x03FF));
                    sb.Append(", ");
                    sb.Append(string.Format("0x{0:X4}", ph3 & 0x03FF));
                    StreamWriter.Write(sb.ToString());

                    if (isOutOfRange)
                    {
                        StreamWriter.Write("  ; PH out of range");
                    }
                    StreamWriter.WriteLine();
                }
                octCount++;
            }
            return;
        }

        internal void PrintSubPatchInfoTable(PitchRange pitchRange, bool hasNext, bool isPercussion, SubPatchDataBase patchBase)
        {
            // last is 1 only when no sub-patch follows, and it goes into bit 8 of the first word.
            int last = hasNext ? 0 : 1;
            // Melodic octaves are pitch/12 minus 2, percussion octaves pitch/12; e.g. MaxPitch 60
            // gives 3 (labelled 4) for melodic and 5 for percussion. Only the low three bits reach
            // the word.
            int maxOct = isPercussion ? pitchRange.MaxPitch / 12 : pitchRange.MaxPitch / 12 - 2;
            int minOct = isPercussion ? pitchRange.MinPitch / 12 : pitchRange.MinPitch / 12 - 2;
            int maxPitch = pitchRange.MaxPitch;
            int minPitch = pitchRange.MinPitch;
            // A size bit is 0 when the wave mode omits that part (OnlyTail drops the head,
            // OnlyHead drops the tail), otherwise 1.
            int headSize = patchBase.UsedWaveMode == SourceWaveMode.OnlyTail ? 0 : 1;
            int tailSize = patchBase.UsedWaveMode == SourceWaveMode.OnlyHead ? 0 : 1;
            int hdec = 2;
            int tdec;
            // Decoder codes: Ima4ADPCM is 1, Pcm16Bit is 0, and Imax4ADPCM or any other mode is 2;
            // the tail switch below uses the same mapping.
            switch (patchBase.HeadAudioSourceEncodeMode)
            {
                case Quaneno.Core.VoiceEncodingAlgorithm.Ima4ADPCM:
                    hdec = 1;
                    break;
                case Quaneno.Core.VoiceEncodingAlgorithm.Pcm16Bit:
                    hdec = 0;
                    break;
                case Quaneno.Core.VoiceEncodingAlgorithm.Imax4ADPCM:
                    hdec = 2; break;
                default: hdec = 2; break;
            }
            tdec = 2;
            switch (patchBase.TailAudioSourceEncodeMode)
            {
                case Quaneno.Core.VoiceEncodingAlgorithm.Ima4ADPCM:
                    tdec = 1;
                    break;
                case Quaneno.Core.VoiceEncodingAlgorithm.Pcm16Bit:
                    tdec = 0;
                    break;
                case Quaneno.Core.VoiceEncodingAlgorithm.Imax4ADPCM:
                    tdec = 2; break;
                default: tdec = 2; break;
            }

            // With OnlyHead the head field takes the tail's decoder code.
            if (patchBase.UsedWaveMode == SourceWaveMode.OnlyHead) hdec = tdec;

            // Bit 9 holds the tail size, bit 8 the last flag, bits 4-7 Pitch(maxPitch) and bits
            // 0-2 the octave; e.g. tail present, last and octave 3 give 0x300 | ((Pitch(maxPitch)
            // << 4) & 0xF0) | 3.
            ushort w1 = (ushort)((tailSize << 9) & 0x200 | (last << 8) & 0x100 | (Pitch(maxPitch) << 4) & 0xF0 | (maxOct & 0x07));

            PrintDwData(w1, string.Format("max pitch: {0}{1}({2})", Services.GetPitchText(maxPitch), isPercussion ? maxOct : maxOct + 1, maxPitch), string.Format("Last: {0}", last));

            ushort w2 = (ushort)((Pitch(minPitch) << 4) & 0xF0 | (minOct & 0x07));
            PrintDwData(w2, string.Format("min pitch: {0}{1}({2})", Services.GetPitchText(minPitch), isPercussion ? minOct : minOct + 1, minPitch));

            const int interpolationBits = 1;

            // Bit 9 holds the head size, bit 8 is always set (the interpolation bit shown in the
            // label), bits 6-7 hold tdec and bits 4-5 hdec; e.g. head present, tdec 1 and hdec 0
            // give 0x340.
            ushort w3 = (ushort)((headSize << 9) & 0x200 | 0x100 | (tdec << 6) & 0xC0 | (hdec << 4) & 0x30);
            PrintDwData(w3, string.Format("Mode: {0} Interpolation: {1} T-DEC: {2} H-DEC: {3}", patchBase.UsedWaveMode, interpolationBits, tdec, hdec));
        }

        /// <summary>
        /// Drum tables are named by drumIndex, other tables by their own Index.
        /// </summary>
        internal void PrintDwSubPatchTableAddress(string headTableName, string tailTableName, string envTableName, AbstractFreqTableBase freqTable, int drumIndex)
        {
            // bank / low / middle
            string phTableName = freqTable is AbstractDrumFreqTable ?
                PercussionFreqTableNameWithIndex(drumIndex) : FreqTableName(freqTable.Index);
            // The first word packs the two low bits of each label's high1 part: head in bits 6-7,
            // tail in 4-5, env in 2-3 and PH in 0-1.
            PrintDwData("(((high1 " + headTableName + " & 0x3) << 6) | ((high1 " + tailTableName + " & 0x3) << 4) | ((high1 " + envTableName + " & 0x3) << 2) | (high1 " + phTableName + " & 0x3))",
                "Head | Tail | Env | PH table address");

            // Each address then takes two words: high0 bits 0-1 shifted to bits 8-9 and ORed with
            // low, then high0 bits 2-3 shifted to bits 8-9 and ORed with mid. The pairs follow in
            // PH, Env, Tail, Head order, the reverse of the first word's layout.
            PrintDwData(string.Format("(((high0 {0} & 0x3) << 8) | (low {0}))", phTableName), "PH table address");
            PrintDwData(string.Format("(((high0 {0} & 0xC) << 6) | (mid {0}))", phTableName), "PH table address");

            PrintDwData(string.Format("(((high0 {0} & 0x3) << 8) | (low {0}))", envTableName), "Env table addrss");
            PrintDwData(string.Format("(((high0 {0} & 0xC) << 6) | (mid {0}))", envTableName), "Env table addrss");

            PrintDwData(string.Format("(((high0 {0} & 0x3) << 8) | (low {0}))", tailTableName), "Tail table address");
            PrintDwData(string.Format("(((high0 {0} & 0xC) << 6) | (mid {0}))", tailTableName), "Tail table address");

            PrintDwData(string.Format("(((high0 {0} & 0x3) << 8) | (low {0}))", headTableName), "Head table address");
            PrintDwData(string.Format("(((high0 {0} & 0xC) << 6) | (mid {0}))", headTableName), "Head table address");
        }

    }
}
