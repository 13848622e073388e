/*
 * Each method turns feature flags from the program config and settings from the option service
 * into a lazy sequence of Nyasm definitions, adding a named function definition only when its
 * condition holds. Most methods yield zero or one definition, the clock method always yields
 * exactly one with a value, and the delay and stop-BG methods can yield up to three. The methods
 * share no state, and as iterators they read the config and options only when their result is
 * enumerated.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    partial class LegacyDefintiionCollectorNY5 : INyasmDefinitionProvider, INyasmContentProvider
    {
        /// <summary>
        /// Yields the 1 kHz output definition only when the config enables it; otherwise the
        /// sequence is empty.
        /// </summary>
        private static IEnumerable<INyasmDefinition> Get1KHzDefinitions(IProgramConfig config)
        {
            if (config.has1KHz)
                yield return new NyasmDefinition { Name = "OUTPUT_1KHz_Function" };
        }

        private static IEnumerable<INyasmDefinition> GetRampDefinitions(IOptionService options)
        {
            // The condition is inverted, so the ramp-off definition appears only when the Ramp
            // option is false.
            if (!options.Ramp)
                yield return new NyasmDefinition { Name = "RAMP_OFF_Function" };
        }

        private static IEnumerable<INyasmDefinition> GetMuteDefinitions(IProgramConfig config)
        {
            if (config.hasMute)
                yield return new NyasmDefinition { Name = "Mute_Function" };
        }

        private static IEnumerable<INyasmDefinition> GetClockDefinitions(IOptionService options)
        {
            // This text becomes the definition's comment, recording the chosen clock next to the
            // numeric CLOCK value.
            var s = string.Format("System Clock = {0}MHz", options.Clock);
            int clockDefValue = 1;
            // Only the 2 MHz clock maps to 2; every other clock setting yields 1.
            if (options.Clock == SystemClock.CLOCK_2MHZ)
                clockDefValue = 2;

            // Unlike the flag-only definitions, CLOCK carries a value, turned into an expression
            // by AsExpression, so 1 or 2 ends up in the definition.
            yield return new NyasmDefinition { Name = "CLOCK", Value = clockDefValue.AsExpression(), Comment = s };
        }

        private static IEnumerable<INyasmDefinition> GetStop4ChDefinitions(IProgramConfig config, IOptionService options)
        {
            // On the NY4 chip group this definition is never emitted, even when voice, single-note
            // or stop-BG flags are set.
            if ((config.hasFgPlayV || config.hasBg1PlayV || config.hasBg2PlayV ||
                    config.hasFgPlayVS || config.hasBg1PlayVS || config.hasBg2PlayVS ||
                    config.hasFgSingleNote || config.hasBg1SingleNote || config.hasBg2SingleNote ||
                config.hasStopBG1 || config.hasStopBG2) && options.ChipGroup != ChipGroup.NY4)
                yield return new NyasmDefinition { Name = "STOP4CH_Function" };
        }

        private static IEnumerable<INyasmDefinition> GetStopToneDefinitions(IProgramConfig config)
        {
            if (config.hasStopT || config.hasPauseT || config.hasPause1 || config.hasPause2 || config.hasPause3)
                yield return new NyasmDefinition { Name = "Stop_Tone_CH_Function" };
        }

        private static IEnumerable<INyasmDefinition> GetOffSelectChannelDefinitions(IProgramConfig config)
        {
            // Any single flag here is enough, and setting several still yields the definition only
            // once.
            if (config.hasStopBG1 || config.hasStopBG2 ||
                config.hasStop || config.hasFgPlayM || config.hasBg1PlayM || config.hasBg2PlayM || config.hasFgPlayMR ||
                config.hasBg1PlayMR || config.hasBg2PlayMR || config.hasFgPlayMS || config.hasBg1PlayMS || config.hasBg2PlayMS ||
                config.hasFgSingleNote || config.hasBg1SingleNote || config.hasBg2SingleNote ||
                config.hasBg1Delay || config.hasBg2Delay ||
                config.hasFgPlayV || config.hasBg1PlayV || config.hasBg2PlayV || config.hasFgPlayVS || config.hasBg1PlayVS || config.hasBg2PlayVS ||
                config.hasStopVn1 || config.hasStopVn2 || config.hasStopVn3 || config.hasStopVn4)
                yield return new NyasmDefinition { Name = "OFF_Select_Channel_Function" };
        }

        private static IEnumerable<INyasmDefinition> GetDelayDefinitions(IProgramConfig config)
        {
            // Because && binds tighter than ||, hasStopDelay alone emits the definition; otherwise
            // hasFgDelay needs at least one FG play or single-note flag, so hasFgDelay with no FG
            // play flag emits nothing.
            if (config.hasStopDelay || config.hasFgDelay && (config.hasFgPlayV || config.hasFgPlayM || config.hasFgPlayT ||
                        config.hasFgPlayVR1 || config.hasFgPlayVR2 || config.hasFgPlayVR3 || config.hasFgPlayTR ||
                        config.hasFgPlayMR || config.hasFgPlayVS || config.hasFgPlayMS || config.hasFgPlayTS || config.hasFgSingleNote))
                yield return new NyasmDefinition { Name = "StopFG_Delay_Function" };
            // Same pattern for BG1, evaluated independently of the FG check, so hasStopDelay alone
            // yields all three delay definitions.
            if (config.hasStopDelay || config.hasBg1Delay && (config.hasBg1PlayV ||
                        config.hasBg1PlayM || config.hasBg1PlayT || config.hasBg1PlayVR1 || config.hasBg1PlayVR2 ||
                        config.hasBg1PlayVR3 || config.hasBg1PlayTR || config.hasBg1PlayMR || config.hasBg1PlayVS ||
                        config.hasBg1PlayMS || config.hasBg1PlayTS || config.hasBg1SingleNote))
                yield return new NyasmDefinition { Name = "StopBG1_Delay_Function" };

            // Same pattern for BG2, again keyed on the BG2-specific delay and play flags.
            if (config.hasStopDelay || config.hasBg2Delay && (config.hasBg2PlayV ||
                        config.hasBg2PlayM || config.hasBg2PlayT || config.hasBg2PlayVR1 || config.hasBg2PlayVR2 ||
                        config.hasBg2PlayVR3 || config.hasBg2PlayTR || config.hasBg2PlayMR || config.hasBg2PlayVS ||
                        config.hasBg2PlayMS || config.hasBg2PlayTS || config.hasBg2SingleNote))
                yield return new NyasmDefinition { Name = "StopBG2_Delay_Function" };
        }

        private static IEnumerable<INyasmDefinition> GetStopBgDefinitions(IProgramConfig config, IOptionService options)
        {
            if (config.hasStopBG)
                yield return new NyasmDefinition { Name = "StopBG_Function" };
            // With && binding tighter, hasStopBG counts here only on NY4; there a single hasStopBG
            // flag yields StopBG, StopBG1 and StopBG2 together.
            if (config.hasStopBG1 || config.hasBg1Delay || config.hasStopBG && options.ChipGroup == ChipGroup.NY4)
                yield return new NyasmDefinition { Name = "StopBG1_Function" };
            if (config.hasStopBG2 || config.hasBg2Delay || config.hasStopBG && options.ChipGroup == ChipGroup.NY4)
                yield return new NyasmDefinition { Name = "StopBG2_Function" };
        }
    }
}
