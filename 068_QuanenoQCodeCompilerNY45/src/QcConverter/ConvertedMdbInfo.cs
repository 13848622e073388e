/*
 * Builds a conversion record from an Md2ConvertResult by copying its output file name, index and
 * MIDI file names into plain fields.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Quaneno;
using Quaneno.QCode.Compiler.NY45.QcConverter.Resources;

namespace Quaneno.QCode.Compiler.NY45.QcConverter
{
    [DebuggerDisplay("ConvertedMdbInfo TargetFileName={TargetFileName}")]
    class ConvertedMdbInfo
    {
        public string TargetFileName;

        public int SpiIndex;

        public List<string> MidiFileNames;



        /// <summary>
        /// The MIDI name list is assigned by reference, so later changes to the result's list show
        /// through here.
        /// </summary>
        public static ConvertedMdbInfo CreateFrom(Md2ConvertResult result)
        {
            return new ConvertedMdbInfo()
            {
                TargetFileName = result.OutputFileName,
                SpiIndex = result.SpiIndex,
                MidiFileNames = result.MidiFileNames,
            };
        }


    }
}
