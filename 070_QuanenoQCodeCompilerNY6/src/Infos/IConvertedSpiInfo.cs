/*
 * Holds what an SPI flash conversion produced: a success flag, the target file, chip series, size
 * and timebase settings, flags for the kinds of content found, and the user-defined sections.
 * Every member is settable except that section list, which is read-only.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY6.Infos
{
    /// <summary>
    /// Outcome and content summary of an SPI flash conversion.
    /// </summary>
    internal interface IConvertedSpiInfo
    {
        bool Success { get; set; }
        string TargetFileName { get; set; }
        ChipSeries ChipSeries { get; set; }
        Int64 MaxSpiFlashSize { get; set; }
        Int32 ActionTimebase { get; set; }
        Boolean ContainsVIO { get; set; }
        Boolean ContainsVoice { get; set; }
        Boolean ContainsMIDI { get; set; }
        Boolean ActionSentenceContainsMultipleSteps { get; set; }
        Boolean NotSupportedFormat { get; set; }
        IEnumerable<UserDefinedSection> UserDefinedSections { get; }
    }
}
