/*
 * Turns feature flags on a program config into named assembly definitions for checksum, delay and
 * tone playback routines. Each private method is a lazy iterator that tests boolean flags and
 * yields a NyasmDefinition carrying only a Name; when no flag applies, the sequence is empty.
 * Shared routines are yielded before their foreground, first background and second background
 * variants, so the common definition always comes first in the order. Flags are read only when a
 * caller enumerates the result, not when the method is called.
 */
namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.NY45.Services;
    using System;
    using System.CodeDom;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    internal partial class LegacyDefintiionCollectorNY5 : INyasmDefinitionProvider, INyasmContentProvider
    {
        /// <summary>
        /// Yields at most one definition, and only when the checksum flag is set; an unset flag
        /// gives an empty sequence.
        /// </summary>
        private IEnumerable<INyasmDefinition> CollectChecksumDefinition(IProgramConfig config)
        {
            if (config.hasChecksum)
            {
                yield return new NyasmDefinition { Name = "Checksum_Function" };
            }
            yield break;
        }

        /// <summary>
        /// Follows the same single-flag pattern as the checksum collector, keyed on the SDelay
        /// flag.
        /// </summary>
        private IEnumerable<INyasmDefinition> CollectSDelayDefinition(IProgramConfig config)
        {
            if (config.hasSDelay)
            {
                yield return new NyasmDefinition { Name = "SDelay_Function" };
            }
            yield break;
        }

        /// <summary>
        /// Unlike its siblings, this takes the service provider and resolves the config itself.
        /// Because this is an iterator, that lookup runs on first enumeration, not at the call.
        /// </summary>
        private IEnumerable<INyasmDefinition> CollectDelayDefinition(IServiceProvider provider)
        {
            IProgramConfig config = provider.GetService<IProgramConfig>();
            // The common delay routine is emitted once if any of the three channel delays is
            // requested, ahead of the channel-specific ones. For example, with only the second
            // background delay set, the sequence is DELAY_FUNCTION then BG2_DELAY_FUNCTION.
            if (config.hasFgDelay || 
                config.hasBg1Delay ||
                config.hasBg2Delay)
            {
                yield return new NyasmDefinition { Name = "DELAY_FUNCTION" };
            }
            if (config.hasFgDelay)
            {
                yield return new NyasmDefinition { Name = "FG_DELAY_FUNCTION" };
            }
            if (config.hasBg1Delay)
            {
                yield return new NyasmDefinition { Name = "BG1_DELAY_FUNCTION" };
            }
            if (config.hasBg2Delay)
            {
                yield return new NyasmDefinition { Name = "BG2_DELAY_FUNCTION" };
            }
            yield break;
        }

        /// <summary>
        /// Covers plain, R and S playback per channel. TSR flags feed only the R group below, so a
        /// config with only hasFgPlayTSR set yields PlayT_R_Function and FG_PlayT_R_Function but no
        /// PLAYT_FUNCTION.
        /// </summary>
        private IEnumerable<INyasmDefinition> CollectPlayTDefinition(IProgramConfig config)
        {
            // Any playback form on any channel, including single notes, pulls in the shared
            // routine. Single-note flags add no channel-specific definition in this method.
            if (config.hasFgPlayT ||
                config.hasBg1PlayT ||
                config.hasBg2PlayT ||
                config.hasFgPlayTR ||
                config.hasBg1PlayTR ||
                config.hasBg2PlayTR ||
                config.hasFgPlayTS ||
                config.hasBg1PlayTS ||
                config.hasBg2PlayTS ||
                config.hasFgSingleNote ||
                config.hasBg1SingleNote ||
                config.hasBg2SingleNote)
            {
                yield return new NyasmDefinition { Name = "PLAYT_FUNCTION" };
            }
            // A channel's routine is needed whenever that channel uses plain, R or S playback.
            if (config.hasFgPlayT ||
                config.hasFgPlayTR ||
                config.hasFgPlayTS)
            {
                yield return new NyasmDefinition { Name = "FG_PLAYT_FUNCTION" };
            }
            if (config.hasBg1PlayT ||
                config.hasBg1PlayTR ||
                config.hasBg1PlayTS)
            {
                yield return new NyasmDefinition { Name = "BG1_PLAYT_FUNCTION" };
            }
            if (config.hasBg2PlayT ||
                config.hasBg2PlayTR ||
                config.hasBg2PlayTS)
            {
                yield return new NyasmDefinition { Name = "BG2_PLAYT_FUNCTION" };
            }
            // The shared R routine comes first, then the per-channel R routines. Each is triggered
            // by either R or TSR use on that channel.
            if (config.hasFgPlayTR ||
                config.hasBg1PlayTR ||
                config.hasBg2PlayTR ||
                config.hasFgPlayTSR ||
                config.hasBg1PlayTSR ||
                config.hasBg2PlayTSR)
            {
                yield return new NyasmDefinition { Name = "PlayT_R_Function" };
            }
            if (config.hasFgPlayTR ||
                config.hasFgPlayTSR)
            {
                yield return new NyasmDefinition { Name = "FG_PlayT_R_Function" };
            }
            if (config.hasBg1PlayTR ||
                config.hasBg1PlayTSR)
            {
                yield return new NyasmDefinition { Name = "BG1_PlayT_R_Function" };
            }
            if (config.hasBg2PlayTR ||
                config.hasBg2PlayTSR)
            {
                yield return new NyasmDefinition { Name = "BG2_PlayT_R_Function" };
            }
            yield break;
        }

        /// <summary>
        /// The TS flags here also appear in CollectPlayTDefinition, so S playback on the foreground
        /// yields definitions from both collectors: PLAYT_FUNCTION and FG_PLAYT_FUNCTION there, and
        /// PlayTS_Function and FG_PlayTS_Function here.
        /// </summary>
        private IEnumerable<INyasmDefinition> CollectPlayTSDefinition(IProgramConfig config)
        {
            if (config.hasFgPlayTS ||
            config.hasBg1PlayTS ||
            config.hasBg2PlayTS)
            {
                yield return new NyasmDefinition { Name = "PlayTS_Function" };
            }
            if (config.hasFgPlayTS)
            {
                yield return new NyasmDefinition { Name = "FG_PlayTS_Function" };
            }
            if (config.hasBg1PlayTS)
            {
                yield return new NyasmDefinition { Name = "BG1_PlayTS_Function" };
            }
            if (config.hasBg2PlayTS)
            {
                yield return new NyasmDefinition { Name = "BG2_PlayTS_Function" };
            }
            // The TSR routine has no per-channel variants in this collector; only the shared
            // definition is yielded.
            if (config.hasFgPlayTSR ||
                config.hasBg1PlayTSR ||
                config.hasBg2PlayTSR)
            {
                yield return new NyasmDefinition { Name = "PlayTS_R_Function" };
            }
            yield break;
        }

        /// <summary>
        /// Pause is needed when requested outright, or when a numbered pause is paired with
        /// playback on its channel: 1 with foreground, 2 with first background, 3 with second
        /// background. A numbered pause with no playback on its channel yields nothing. TSR flags
        /// are not part of these channel groups.
        /// </summary>
        private IEnumerable<INyasmDefinition> CollectPauseTDefinition(IProgramConfig config)
        {
            if (config.hasPauseT ||
                (config.hasPause1 && (
                                            config.hasFgPlayT ||
                                            config.hasFgPlayTR ||
                                            config.hasFgPlayTS)) ||
                (config.hasPause2 && (
                                            config.hasBg1PlayT ||
                                            config.hasBg1PlayTR ||
                                            config.hasBg1PlayTS)) ||
                (config.hasPause3 && (
                                            config.hasBg2PlayT ||
                                            config.hasBg2PlayTR ||
                                            config.hasBg2PlayTS)))
            {
                yield return new NyasmDefinition { Name = "PAUSET_FUNCTION" };
            }
            yield break;
        }

        /// <summary>
        /// Mirrors the pause rule, using the resume flags and the same channel pairing.
        /// </summary>
        private IEnumerable<INyasmDefinition> CollectResumeTDefinition(IProgramConfig config)
        {
            if (config.hasResumeT ||
                (config.hasResume1 && (
                                            config.hasFgPlayT ||
                                            config.hasFgPlayTR ||
                                            config.hasFgPlayTS)) ||
                (config.hasResume2 && (
                                            config.hasBg1PlayT ||
                                            config.hasBg1PlayTR ||
                                            config.hasBg1PlayTS)) ||
                (config.hasResume3 && (
                                            config.hasBg2PlayT ||
                                            config.hasBg2PlayTR ||
                                            config.hasBg2PlayTS)))
            {
                yield return new NyasmDefinition { Name = "RESUMET_FUNCTION" };
            }
            yield break;
        }

        /// <summary>
        /// Only the foreground break flag is paired with playback here; background channels have no
        /// break condition in this collector.
        /// </summary>
        private IEnumerable<INyasmDefinition> CollectStopTDefinition(IProgramConfig config)
        {
            if (config.hasStopT ||
                (config.hasBreakFG && (
                                            config.hasFgPlayT ||
                                            config.hasFgPlayTR ||
                                            config.hasFgPlayTS)))
            {
                yield return new NyasmDefinition { Name = "STOPT_FUNCTION" };
            }
            yield break;
        }
    }
}
