/*
 * Carries the file, line and percentage of assembling progress for the ProgressChanged event; only
 * Percentage can be changed after construction.
 */
using System;

namespace Quaneno.Assembly.Asm.Configs
{
    public class AsmProgressArg : EventArgs
    {
        internal AsmProgressArg(string filename, int line, double percentage)
        {
            FileName = filename;
            LineNumber = line;
            Percentage = percentage;
        }

        public string FileName { get; private set; }
        public int LineNumber { get; private set; }
        public double Percentage { get; set; }
    }
}
