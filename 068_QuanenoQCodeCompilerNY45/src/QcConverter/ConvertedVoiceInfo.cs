/*
 * Gathers the outcome of a voice conversion into one mutable record, filled by one of three
 * CreateFrom overloads. The Telrevan and Nyw overloads copy the same six fields from their
 * results, and they share the Parts list by reference rather than copying it. The single-output
 * overload has no action data, so it fills those fields with empty values instead.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Quaneno.QCode.Compiler.NY45.QcConverter.Resources;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY45.QcConverter
{
    /// <summary>
    /// One record type for voice conversions, whether they come from TELREVAN, NYW or a single-output
    /// conversion.
    /// </summary>
    [DebuggerDisplay("ConvertedVoiceInfo TargetFileName={TargetFileName}")]
    class ConvertedVoiceInfo
    {
        /// <summary>
        /// Number of action entries the conversion produced; zero for single-output conversions.
        /// </summary>
        public int ActionEntryCount;
        public string ActionFileName;
        public bool HasQIO;
        public List<VoiceSplitPart> Parts;
        public int SpiIndex;
        public string TargetFileName;

        public static ConvertedVoiceInfo CreateFrom(TelrevanConvertResult result)
        {
            return new ConvertedVoiceInfo()
            {
                ActionEntryCount = result.ActionEntryCount,
                ActionFileName = result.ActionFileName,
                HasQIO = result.HasQIO,
                Parts = result.Parts,
                SpiIndex = result.SpiIndex,
                TargetFileName = result.TargetFileName
            };
        }

        public static ConvertedVoiceInfo CreateFrom(NywConvertResult result)
        {
            return new ConvertedVoiceInfo()
            {
                ActionEntryCount = result.ActionEntryCount,
                ActionFileName = result.ActionFileName,
                HasQIO = result.HasQIO,
                Parts = result.Parts,
                SpiIndex = result.SpiIndex,
                TargetFileName = result.TargetFileName
            };
        }

        /// <summary>
        /// A single output has no action file or split parts, so the count is zero, the name null
        /// and Parts a fresh empty list. SpiIndex is not set, so it stays at its default of zero.
        /// </summary>
        internal static ConvertedVoiceInfo CreateFrom(Quaneno.QCode.Compiler.Resources.SingleOutputConvertResult result)
        {
            return new ConvertedVoiceInfo()
            {
                ActionEntryCount = 0,
                ActionFileName = null,
                HasQIO = false,
                Parts = new List<VoiceSplitPart>(),
                TargetFileName = result.OutputFileName,
            };
        }
    }
}
