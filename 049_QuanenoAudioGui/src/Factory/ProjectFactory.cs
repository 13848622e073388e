/*
 * Routes rule tables and option updates to the chip family's constants, and holds the sample-rate
 * limits used for sections.
 */
using System;
using Quaneno.Audio.Gui.Collection;
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Rules;
using Quaneno.Core;

namespace Quaneno.Audio.Gui.Factory
{
    internal class ProjectFactory
    {
        /// <summary>
        /// This is a separate instance from the one in OptionFactory.
        /// </summary>
        private static ChipFamilyConstantCollection CHIP_FAMILY_CONSTANT_COLLECTION = new ChipFamilyConstantCollection();
        internal static RulesTable GetRulesTable(ChipFamily family, VoiceSectionProject project)
        {
            // Unknown families get a NullRulesTable rather than null, so callers always receive a
            // table.
            return CHIP_FAMILY_CONSTANT_COLLECTION.ContainsKey(family)
                ? CHIP_FAMILY_CONSTANT_COLLECTION[family].GenerateRulesTable(project)
                : new NullRulesTable(project);
        }

        internal static void UpdateOption(ChipFamily family, Section section, ChModeTypes defaultValue)
        {
            if (CHIP_FAMILY_CONSTANT_COLLECTION.ContainsKey(family))
                CHIP_FAMILY_CONSTANT_COLLECTION[family].UpdateOption(section, defaultValue);
        }

        // ReSharper disable once InconsistentNaming
        internal static Int32 CalculateMaxSampleRate(Int32 sampleRate)
        {
            // Half the rate, floored, minus 101: 44100 gives 22050 - 101 = 21949, and 8001 gives
            // 4000 - 101 = 3899.
            return Convert.ToInt32(Math.Floor((Double)sampleRate / 2)) - 101;
        }
        // ReSharper disable once InconsistentNaming
        internal static Int32 CalculateMinSampleRate(Int32 sampleRate)
        {
            // The lower bound is fixed at 100 whatever rate is passed.
            return 100;
        }

        internal static Boolean SupportMaxSampleRate(Section section, ChipFamily family)
        {
            // Editable sections are judged by their raw source's rate, others by their stored
            // SampleRate. The comparison is strict, so exactly 44100 (or 62500 for G726) returns
            // false.
            return (section.Editable
                    ? section.RawAudioSource.Format.SamplesPerSecond
                    : section.SampleRate) <
                   (family == ChipFamily.G726 ? 62500 : 44100);
        }
    }
}
