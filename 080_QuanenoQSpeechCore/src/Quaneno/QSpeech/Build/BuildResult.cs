/*
 * A plain holder for a build's ROM usage counts, which callers set and read.
 */
using Quaneno.Bin;

namespace Quaneno.QSpeech.Build
{
    public class BuildResult
    {
        public int UsedProgramROMSize { get; set; }

        public int UsedDataROMSize { get; set; }
        
        public int UsedROMSize { get; set; }

    }
}
