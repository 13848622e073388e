/*
 * Holds the output file name of a converted VIO resource, set once through the constructor and
 * read-only after that.
 */
using System.Diagnostics;

namespace Quaneno.QCode.Compiler.NY45.QcConverter
{
    [DebuggerDisplay("ConvertedVioInfo TargetFileName={TargetFileName}")]
    struct ConvertedVioInfo
    {
        public readonly string TargetFileName;

        public ConvertedVioInfo ( string targetFileName)
        {
            TargetFileName = targetFileName;
        }
    }
}
