using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// One entry of the ROM usage report; a word is two bytes.
    /// </summary>
    public class RomUsage : IRomUsage
    {
        /// <summary>
        /// Names of the report entries for the kinds of resources.
        /// </summary>
        public const string DisplayNameVoice = "Voice";
        public const string DisplayNameMelody = "Melody";
        public const string DisplayNameInstrument = "Instrument";
        public const string DisplayNameAction = "Action";
        public const string DisplayNamePio = "PIO";

        private readonly List<IRomUsage> details = new List<IRomUsage>();

        public String DisplayName { get; set; }

        public Int64 RomSizeInWord { get; private set; }

        public Int64 RomSizeInByte
        {
            get { return this.RomSizeInWord * 2; }
        }

        public IEnumerable<IRomUsage> DetailUsages
        {
            get { return this.details; }
        }

        /// <summary>
        /// The entry as the report shows it, e.g. "Voice: 1024 bytes".
        /// </summary>
        public String Text
        {
            get { return string.Format("{0}: {1} bytes", this.DisplayName, this.RomSizeInByte); }
        }

        public void SetRomSizeInWord(Int64 sizeInWord)
        {
            this.RomSizeInWord = sizeInWord;
        }

        /// <summary>
        /// An odd byte count takes a whole word.
        /// </summary>
        public void SetRomSizeInByte(Int64 sizeInByte)
        {
            this.RomSizeInWord = (sizeInByte + 1) / 2;
        }

        public void Add(IRomUsage detail)
        {
            this.details.Add(detail);
        }
    }

    /// <summary>
    /// ROM usage of a build: the sizes the assembler reports and the entries that make them up.
    /// </summary>
    public class RomUsageResult : IRomUsageResult
    {
        private readonly List<IRomUsage> details = new List<IRomUsage>();

        public Int32 TotalRomSizeInByte { get { return this.TotalRomSizeInWord * 2; } }

        public Int32 TotalRomSizeInWord { get { return this.DataRomSizeInWord + this.ProgramRomSizeInWord; } }

        public Int32 DataRomSizeInByte { get { return this.DataRomSizeInWord * 2; } }

        public Int32 DataRomSizeInWord { get; private set; }

        public Int32 ProgramRomSizeInByte { get { return this.ProgramRomSizeInWord * 2; } }

        public Int32 ProgramRomSizeInWord { get; private set; }

        public Int32 MaxProgramRomSizeInByte { get { return this.MaxProgramRomSizeInWord * 2; } }

        public Int32 MaxProgramRomSizeInWord { get; private set; }

        public Int32 MaxRomSizeInByte { get { return this.MaxRomSizeInWord * 2; } }

        public Int32 MaxRomSizeInWord { get; private set; }

        public IEnumerable<IRomUsage> UsageDetails
        {
            get { return this.details; }
        }

        /// <summary>
        /// The totals and one line for each entry, the nested ones indented.
        /// </summary>
        public string Text
        {
            get
            {
                var sb = new System.Text.StringBuilder();
                sb.AppendLine("ROM Usage:");
                sb.AppendLine(string.Format("Program: {0} / {1} words", this.ProgramRomSizeInWord, this.MaxProgramRomSizeInWord));
                sb.AppendLine(string.Format("Total: {0} / {1} words", this.TotalRomSizeInWord, this.MaxRomSizeInWord));
                foreach (var usage in this.details)
                {
                    sb.AppendLine(usage.Text);
                    foreach (var detail in usage.DetailUsages)
                    {
                        sb.AppendLine("  " + detail.Text);
                    }
                }
                return sb.ToString();
            }
        }

        public void SetRomSizeInWord(int dataRomSizeInWord, int programRomSizeInWord, int maxProgramRomSizeInWord, int maxRomSizeInWord)
        {
            this.DataRomSizeInWord = dataRomSizeInWord;
            this.ProgramRomSizeInWord = programRomSizeInWord;
            this.MaxProgramRomSizeInWord = maxProgramRomSizeInWord;
            this.MaxRomSizeInWord = maxRomSizeInWord;
        }

        public void AddUsage(IRomUsage usage)
        {
            this.details.Add(usage);
        }
    }
}
