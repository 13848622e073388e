/*
 * Writes assembler text for instrument tables, all through one StreamWriter over the given stream:
 * comments, labels, dw data words, include directives and address expressions. Numeric words are
 * formatted in hex, and comments follow a semicolon. Helper methods build the label names the
 * table code refers to, and PrintDwPitchRange packs a pitch range into two data words. Dispose
 * flushes and closes the writer, which also closes the stream.
 */
using System;
using System.IO;
using System.Text;
using Quaneno.Md2FileConverter.Utils;

namespace Quaneno.Md2FileConverter
{
    internal class Md2InstrumentTableOutputFormatter : IDisposable
    {
        protected StreamWriter StreamWriter { get; private set; }


        public Md2InstrumentTableOutputFormatter(Stream outStream)
        {
            StreamWriter = new StreamWriter(outStream);
        }

        public void PrintNewLine()
        {
            StreamWriter.WriteLine();
        }

        public void PrintSeparator(params string[] texts)
        {
            var sep = string.Empty;
            // Produces 60 equals signs followed by the texts, so texts "a" and "b" give "; " then
            // the sixty signs then "a, b".
            for (var i = 0; i < 60; i++)
            {
                sep += "=";
            }
            sep += string.Join(", ", texts);
            PrintLineCommment(sep);
        }

        public void PrintOrgalign(int address)
        {
            // For example, 256 prints "orgalign $, 0x100".
            StreamWriter.WriteLine(string.Format("orgalign $, 0x{0:X}", address));
        }
        public void PrintLineCommment(params string[] comments)
        {
            StreamWriter.WriteLine(Comment(comments));
        }
        /// <summary>
        /// Indents the comment inside the semicolon: offset 2 and "x" give ";   x".
        /// </summary>
        public void PrintLineCommment(int offset, string comment)
        {
            var blank = string.Empty;
            for(int i = 0; i < offset; i++)
            {
                blank += " ";
            }
            blank += comment;
            StreamWriter.WriteLine(Comment(blank));
        }
        public void PrintLabel(string labelName)
        {
            StreamWriter.WriteLine(labelName + ":");
        }

        public void PrintDwData(int data, params string[] comments)
        {
            // X3 pads to three hex digits, so 10 prints "dw 0x00A"; any comments follow after two
            // tabs.
            var outText = string.Format("dw 0x{0:X3}", data);
            if (comments.Length > 0)
            {
                outText += "\t\t" + Comment(comments);
            }
            StreamWriter.WriteLine(outText);
        }
        public void PrintDwData(string address, params string[] comments)
        {
            var outText = "dw " + address;
            if (comments.Length > 0)
            {
                outText += "\t\t"+ Comment(comments);
            }
            StreamWriter.WriteLine(outText);
        }
        public void PrintFreqTable(InstrumentTable.FreqTable freqTable)
        {
            // Each group becomes one dw line of two-digit hex values, so [1, 255] gives "dw 0x01,
            // 0xFF"; an empty group prints just "dw ".
            foreach (var freqGroup in freqTable.FreqGroups)
            {
                var line = new StringBuilder("dw ");
                for (var i = 0; i < freqGroup.Count; i++)
                {
                    line.Append(string.Format("0x{0:X2}", freqGroup[i]));
                    if (i < freqGroup.Count - 1)
                    {
                        line.Append(", ");
                    }
                }
                StreamWriter.WriteLine(line.ToString());
            }
        }
        public void PrintIncludeFile(string fileName)
        {
            StreamWriter.WriteLine("#include \"" + fileName + "\"");

        }
        public void PrintIncludeDataFile(string fileName)
        {
            StreamWriter.WriteLine("#includata \"" + fileName + "\"");
        }
        public void PrintDwPitchRange(PitchRange pitchRange, bool hasNext, ADSRMode adsrMode, bool isPercussion)
        {
            int next = (hasNext) ? 1 : 0;
            // Non-percussion octaves are pitch/12 minus 2, so pitch 72 stores octave 4, while
            // percussion keeps pitch/12. A non-percussion pitch below 24 gives a negative octave,
            // and the 0x07 mask wraps -1 to 7.
            int maxOctave = isPercussion ? pitchRange.MaxPitch / 12 : pitchRange.MaxPitch / 12 - 2;
            int minOctave = isPercussion ? pitchRange.MinPitch / 12 : pitchRange.MinPitch / 12 - 2;
            int maxPitch = pitchRange.MaxPitch;
            int minPitch = pitchRange.MinPitch;
            // Word layout: bits 0-3 hold the mapped pitch, bits 4-6 the octave and bit 7 the next
            // flag; the min word also puts the ADSR mode in bits 8-9.
            var pitchMax = (ushort)(Pitch(maxPitch) & 0x0F | (maxOctave & 0x07) << 4 | (next & 0x01) << 7);
            // The comment text increments the octave after packing, so non-percussion text shows
            // one more than the stored octave (pitch 72 shows 5) while the packed word is
            // unchanged.
            PrintDwData(pitchMax, 
                $"max pitch: {Services.GetPitchText(maxPitch)}{(isPercussion ? maxOctave : ++maxOctave)}({maxPitch})",
                $"next: {next}");

            var pitchRange2 = (ushort)(Pitch(minPitch) & 0x0F | (minOctave & 0x07) << 4 | (ADSRModeToInt(adsrMode) & 0x03) << 8| (next & 0x01) << 7);
            PrintDwData(pitchRange2,
                $"min pitch: {Services.GetPitchText(minPitch)}{(isPercussion ? minOctave : ++minOctave)}({minPitch})", 
                $"next: {next}", 
                $"mode: {ADSRModeToInt(adsrMode)}({adsrMode})");
        }

        public void PrintInstrumentTableAddress(string tableName)
        {
            // Emits the table address as three assembler expressions over its low, mid and high
            // parts, followed by a zero word.
            PrintDwData($"(((low1 {tableName}) << 4) | (low0 {tableName}))");
            PrintDwData($"(((mid1 {tableName}) << 4) | (mid0 {tableName}))");
            PrintDwData($"(((high1 {tableName}) << 6) | (high0 {tableName}))");
            PrintDwData(0);
        }

        public void PrintDwFreqTableAddress(InstrumentTable.FreqTable freqTable)
        {
            // Drum tables use the fixed percussion name; all other tables are named by index.
            var freqTableName = freqTable is InstrumentTable.DrumFreqTable ? PercussionFreqTableName() : FreqTableName(freqTable.Index);

            PrintDwData($"((mid0 {freqTableName}) << 4) | (low1 {freqTableName})", "freq table address");
            PrintDwData($"((high1 {freqTableName}) << 8) | (((high0 {freqTableName}) << 4) | (mid1 {freqTableName}))", "freq table address");
        }
        public void PrintDwEnvAndTailTableAddress(string envTableName, string tailTableName)
        {
            PrintDwData($"((mid1 {envTableName}) << 4) | (mid0 {envTableName})", "env table addrss");
            PrintDwData($"((high1 {envTableName}) << 8) | (((mid0 {tailTableName}) << 4) | (high0 {envTableName}))", "env and tail table address");
            PrintDwData($"((high1 {tailTableName}) << 8) | (((high0 {tailTableName}) << 4) | (mid1 {tailTableName}))", "tail table address");
        }
        public void PrintDwHeadTableAddress(string headTableName)
        {
            PrintDwData($"(((mid0 {headTableName}) << 4) | (low1 {headTableName}))", "head table address");
            PrintDwData($"((high1 {headTableName}) << 8) | (((high0 {headTableName}) << 4) | (mid1 {headTableName}))", "head table address");
        }
        private string Comment(params string[] texts)
        {
            return "; " + string.Join(", ", texts);
        }
        #region util
        private int Pitch(int pitch)
        {
            return Services.GetMappingPitch(pitch);
        }
        #endregion
        public string InstrumentName(int index)
        {
            return string.Format("@@instrument_{0:D2}", index);
        }

        public string PatchTableName(int instrumentIndex, int index)
        {
            return string.Format("@@instrument{0}_{1:D2}", instrumentIndex, index);
        }
        public string FreqTableName(int index)
        {
            return string.Format("@@freq_table{0:D2}", index);
        }
        public string PercussionFreqTableName()
        {
            return "@@freq_table_Drum";
        }
        public string EnvTqableName(int index)
        {
            return string.Format("@@env_table{0:D2}", index);
        }
        public string TailTableName(int index)
        {
            return string.Format("@@tail_table{0:D2}", index);
        }
        public string HeadTableName(int index)
        {
            return string.Format("@@head_table{0:D2}", index);
        }
        private int ADSRModeToInt(ADSRMode adsrMode)
        {
            switch (adsrMode)
            {
                // Any mode other than SR or ADSR maps to 1, the AD value.
                default:
                case ADSRMode.AD:
                    return 1;
                case ADSRMode.SR:
                    return 2;
                case ADSRMode.ADSR:
                    return 3;
            }
        }
        #region IDisposable
        public void Dispose()
        {
            // Setting the writer to null makes a second Dispose do nothing; print calls after
            // disposal throw NullReferenceException.
            if(StreamWriter != null)
            {
                StreamWriter.Flush();
                StreamWriter.Close();
                StreamWriter = null;
            }
        }
        #endregion
    }
}
