/*
 * Turns flags from the program configuration and the parsed program into named Nyasm definitions
 * for the melody playback, pause, stop, resume and tempo routines. Each public property is an
 * iterator that tests its flags and yields one NyasmDefinition per routine needed, in the order
 * written. Nothing is built until a caller enumerates a property, and the flags are read again on
 * every enumeration. All properties read config except MelodyDefinitions, which reads _prog. A
 * shared routine comes first whenever any of the Fg, Bg1 or Bg2 variants needs it, followed by the
 * variant-specific ones.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;


namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    partial class LegacyDefintiionCollectorNY5 : INyasmDefinitionProvider, INyasmContentProvider
    {
        /// <summary>
        /// Source of the flags and channel count read by MelodyDefinitions, so it must be non-null
        /// before that property is enumerated.
        /// </summary>
        internal QCodeProgramOld _prog;
        internal IServiceProvider provider;
        /// <summary>
        /// Supplies the flags for every property except MelodyDefinitions, so it must be non-null
        /// before any of them is enumerated.
        /// </summary>
        IProgramConfig config;

        public IEnumerable<INyasmDefinition> PlayMDefinitions
        {
            get
            {
                // Any of twelve flags pulls in the shared routine. The SingleNote flags appear
                // only here, so hasBg1SingleNote alone yields just PLAYM_FUNCTION.
                if (config.hasFgPlayM || config.hasBg1PlayM || config.hasBg2PlayM ||
                    config.hasFgPlayMR || config.hasBg1PlayMR || config.hasBg2PlayMR ||
                    config.hasFgPlayMS || config.hasBg1PlayMS || config.hasBg2PlayMS ||
                    config.hasFgSingleNote || config.hasBg1SingleNote || config.hasBg2SingleNote)
                {
                    yield return new NyasmDefinition() { Name = "PLAYM_FUNCTION" };
                }
                // Each variant gets its own routine when any of its PlayM, PlayMR or PlayMS flags
                // is set.
                if (config.hasFgPlayM || config.hasFgPlayMR || config.hasFgPlayMS)
                {
                    yield return new NyasmDefinition() { Name = "FG_PLAYM_FUNCTION" };
                }
                if (config.hasBg1PlayM || config.hasBg1PlayMR || config.hasBg1PlayMS)
                {
                    yield return new NyasmDefinition() { Name = "BG1_PLAYM_FUNCTION" };
                }
                if (config.hasBg2PlayM || config.hasBg2PlayMR || config.hasBg2PlayMS)
                {
                    yield return new NyasmDefinition() { Name = "BG2_PLAYM_FUNCTION" };
                }
                // With only hasFgPlayMR set, this property yields four names in order:
                // PLAYM_FUNCTION, FG_PLAYM_FUNCTION, PlayM_R_Function, FG_PlayM_R_Function.
                if (config.hasFgPlayMR || config.hasBg1PlayMR || config.hasBg2PlayMR)
                {
                    yield return new NyasmDefinition() { Name = "PlayM_R_Function" };
                }
                if (config.hasFgPlayMR)
                {
                    yield return new NyasmDefinition() { Name = "FG_PlayM_R_Function" };
                }
                if (config.hasBg1PlayMR)
                {
                    yield return new NyasmDefinition() { Name = "BG1_PlayM_R_Function" };
                }
                if (config.hasBg2PlayMR)
                {
                    yield return new NyasmDefinition() { Name = "BG2_PlayM_R_Function" };
                }
                yield break;
            }
        }


        public IEnumerable<INyasmDefinition> ControlDefinitions
        {
            get
            {
                // hasPauseM is enough on its own. A numbered pause flag counts only when its
                // matching variant has some playback, so hasPause2 with only Fg playback yields
                // nothing.
                if (config.hasPauseM ||
                    (config.hasPause1 && (config.hasFgPlayM || config.hasFgPlayMR || config.hasFgPlayMS)) ||
                    (config.hasPause2 && (config.hasBg1PlayM || config.hasBg1PlayMR || config.hasBg1PlayMS)) ||
                    (config.hasPause3 && (config.hasBg2PlayM || config.hasBg2PlayMR || config.hasBg2PlayMS))
                    )
                {
                    yield return new NyasmDefinition() { Name = "PAUSEM_FUNCTION" };
                }
            }
        }

        public IEnumerable<INyasmDefinition> PlaymsDefinitions
        {
            get
            {
                // The MSR flags are tested independently of the MS flags, so hasFgPlayMSR alone
                // yields PLAYMS_R_Function and FG_PlayMS_R_Function but not PlayMS_Function.
                if (config.hasFgPlayMS ||
                    config.hasBg1PlayMS ||
                    config.hasBg2PlayMS)
                {
                    yield return new NyasmDefinition() { Name = "PlayMS_Function" };
                }
                if (config.hasFgPlayMS) yield return new NyasmDefinition() { Name = "FG_PlayMS_Function" };
                if (config.hasBg1PlayMS) yield return new NyasmDefinition() { Name = "BG1_PlayMS_Function" };
                if (config.hasBg2PlayMS) yield return new NyasmDefinition() { Name = "BG2_PlayMS_Function" };
                if (config.hasFgPlayMSR || config.hasBg1PlayMSR || config.hasBg2PlayMSR)
                {
                    yield return new NyasmDefinition() { Name = "PLAYMS_R_Function" };
                }
                if (config.hasFgPlayMSR) yield return new NyasmDefinition() { Name = "FG_PlayMS_R_Function" };
                if (config.hasBg1PlayMSR) yield return new NyasmDefinition() { Name = "BG1_PlayMS_R_Function" };
                if (config.hasBg2PlayMSR) yield return new NyasmDefinition() { Name = "BG2_PlayMS_R_Function" };
                yield break;
            }
        }


        public IEnumerable<INyasmDefinition> StopmSmDefinition
        {
            get
            {
                // hasBreakFG counts only when Fg playback exists; no Bg1 or Bg2 break flag is
                // checked.
                if (config.hasStopM ||
                    (config.hasBreakFG && (config.hasFgPlayM || config.hasFgPlayMR || config.hasFgPlayMS))
                    )
                {
                    yield return new NyasmDefinition() { Name = "STOPM_FUNCTION" };
                }
            }
        }


        public IEnumerable<INyasmDefinition> ResumemDefinitions
        {
            get
            {
                // Follows the same rule as the pause check: hasResumeM alone, or a numbered resume
                // flag paired with playback on its matching variant.
                if (config.hasResumeM ||
                    (config.hasResume1 && (config.hasFgPlayM || config.hasFgPlayMR || config.hasFgPlayMS)) ||
                    (config.hasResume2 && (config.hasBg1PlayM || config.hasBg1PlayMR || config.hasBg1PlayMS)) ||
                    (config.hasResume3 && (config.hasBg2PlayM || config.hasBg2PlayMR || config.hasBg2PlayMS))
                    )
                {
                    yield return new NyasmDefinition() { Name = "RESUMEM_FUNCTION" };
                }
            }
        }


        public IEnumerable<INyasmDefinition> MelodyDefinitions
        {
            get
            {
                // These flags come from _prog rather than config, so they reflect the parsed
                // program itself.
                if (_prog.isM5xV2)
                {
                    yield return new NyasmDefinition() { Name = "M5X_V2_Format" };
                }
                // hasAdsrMode yields two definitions, this one and velocity_used further down,
                // with the other mode checks between them.
                if (_prog.hasAdsrMode)
                {
                    yield return new NyasmDefinition() { Name = "MelodyADSR_Function" };
                }
                if (_prog.hasPctMode)
                {
                    yield return new NyasmDefinition() { Name = "MelodyPCT_Function" };
                }
                if (_prog.hasV5xMode)
                {
                    yield return new NyasmDefinition() { Name = "MelodyV5X_Function" };
                }
                if (_prog.hasAdSmooth)
                {
                    yield return new NyasmDefinition() { Name = "M5X_AD_Delay_Function" };
                }
                if (_prog.hasAdsrMode)
                {
                    yield return new NyasmDefinition() { Name = "velocity_used" };
                }
                // This is the only definition here that carries a Value. A maxCh of 3 yields
                // Melody_MaxChannel with the expression form of 3. Zero or a negative count leaves
                // the definition out entirely.
                if (_prog.maxCh > 0)
                {
                    yield return new NyasmDefinition() { Name = "Melody_MaxChannel", Value = _prog.maxCh.AsExpression() };
                }
                if (_prog.hasTenuto)
                {
                    yield return new NyasmDefinition() { Name = "Note_Tenuto_Function" };
                }
                yield break;
            }
        }

        public IEnumerable<INyasmDefinition> TempoDefinition
        {
            get
            {
                // Tempo support depends on this single flag.
                if (config.hasTempo)
                {
                    yield return new NyasmDefinition() { Name = "tempo_function" };
                }
            }
        }
    }
}
