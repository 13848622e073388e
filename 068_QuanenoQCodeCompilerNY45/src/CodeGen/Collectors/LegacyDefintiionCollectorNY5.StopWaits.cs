/*
 * Turns the boolean flags on the shared `config` object, plus the chip group from `options`, into
 * lazily yielded `NyasmDefinition` records that each name one routine. Each iterator covers one
 * family: stop routines, four wait families, and pause/resume. Within a wait family, the shared
 * routine comes before the per-channel ones. Because the iterators are lazy, the flags are read
 * when the sequence is enumerated, not when the method is called.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    internal partial class LegacyDefintiionCollectorNY5 : INyasmDefinitionProvider, INyasmContentProvider
    {
        /// <summary>
        /// Stop routines: a first block for plain stop, then one block per numbered stop flag. Each
        /// block emits a per-channel routine only for the channels (FG, BG1, BG2) that have at
        /// least one play variant.
        /// </summary>
        private IEnumerable<INyasmDefinition> GetDefintions()
        {
            // `&&` binds tighter than `||`, so this reads as hasStopV OR (hasBreakFG AND any FG
            // play flag). For example, hasStopV false, hasBreakFG true and hasFgPlayVR2 true
            // enters the block. BG1 and BG2 routines are then still yielded if their own play
            // flags are set.
            if (config.hasStopV || config.hasBreakFG && (config.hasFgPlayV || config.hasFgPlayVR1 || config.hasFgPlayVR2 || config.hasFgPlayVR3 || config.hasFgPlayVS))
            {
                // The shared StopV_Function is added only on the Y2 chip group; on other groups
                // this block yields channel routines alone.
                if (options.ChipGroup == ChipGroup.Y2)
                    yield return new NyasmDefinition { Name = "StopV_Function" };

                // A channel counts as used if any of its five play variants (V, VR1, VR2, VR3, VS)
                // is set. The same five-flag test repeats for every channel below.
                if (config.hasFgPlayV || config.hasFgPlayVR1 || config.hasFgPlayVR2 || config.hasFgPlayVR3 || config.hasFgPlayVS)
                    yield return new NyasmDefinition { Name = "FG_STOPV_FUNCTION" };

                if (config.hasBg1PlayV || config.hasBg1PlayVR1 || config.hasBg1PlayVR2 || config.hasBg1PlayVR3 || config.hasBg1PlayVS)
                    yield return new NyasmDefinition { Name = "BG1_STOPV_FUNCTION" };

                if (config.hasBg2PlayV || config.hasBg2PlayVR1 || config.hasBg2PlayVR2 || config.hasBg2PlayVR3 || config.hasBg2PlayVS)
                    yield return new NyasmDefinition { Name = "BG2_STOPV_FUNCTION" };
            }

            // The numbered stop flags map to zero-based suffixes: hasStopVn1 gives STOPV0,
            // hasStopVn2 gives STOPV1, and so on up to hasStopVn4 giving STOPV3. These blocks are
            // independent of hasStopV and the chip group, and they yield no shared routine.
            if (config.hasStopVn1)
            {
                if (config.hasFgPlayV || config.hasFgPlayVR1 || config.hasFgPlayVR2 || config.hasFgPlayVR3 || config.hasFgPlayVS)
                    yield return new NyasmDefinition { Name = "FG_STOPV0_Function" };

                if (config.hasBg1PlayV || config.hasBg1PlayVR1 || config.hasBg1PlayVR2 || config.hasBg1PlayVR3 || config.hasBg1PlayVS)
                    yield return new NyasmDefinition { Name = "BG1_STOPV0_Function" };

                if (config.hasBg2PlayV || config.hasBg2PlayVR1 || config.hasBg2PlayVR2 || config.hasBg2PlayVR3 || config.hasBg2PlayVS)
                    yield return new NyasmDefinition { Name = "BG2_STOPV0_Function" };
            }

            if (config.hasStopVn2)
            {
                if (config.hasFgPlayV || config.hasFgPlayVR1 || config.hasFgPlayVR2 || config.hasFgPlayVR3 || config.hasFgPlayVS)
                    yield return new NyasmDefinition { Name = "FG_STOPV1_Function" };

                if (config.hasBg1PlayV || config.hasBg1PlayVR1 || config.hasBg1PlayVR2 || config.hasBg1PlayVR3 || config.hasBg1PlayVS)
                    yield return new NyasmDefinition { Name = "BG1_STOPV1_Function" };

                if (config.hasBg2PlayV || config.hasBg2PlayVR1 || config.hasBg2PlayVR2 || config.hasBg2PlayVR3 || config.hasBg2PlayVS)
                    yield return new NyasmDefinition { Name = "BG2_STOPV1_Function" };
            }

            if (config.hasStopVn3)
            {
                if (config.hasFgPlayV || config.hasFgPlayVR1 || config.hasFgPlayVR2 || config.hasFgPlayVR3 || config.hasFgPlayVS)
                    yield return new NyasmDefinition { Name = "FG_STOPV2_Function" };

                if (config.hasBg1PlayV || config.hasBg1PlayVR1 || config.hasBg1PlayVR2 || config.hasBg1PlayVR3 || config.hasBg1PlayVS)
                    yield return new NyasmDefinition { Name = "BG1_STOPV2_Function" };

                if (config.hasBg2PlayV || config.hasBg2PlayVR1 || config.hasBg2PlayVR2 || config.hasBg2PlayVR3 || config.hasBg2PlayVS)
                    yield return new NyasmDefinition { Name = "BG2_STOPV2_Function" };
            }

            if (config.hasStopVn4)
            {
                if (config.hasFgPlayV || config.hasFgPlayVR1 || config.hasFgPlayVR2 || config.hasFgPlayVR3 || config.hasFgPlayVS)
                    yield return new NyasmDefinition { Name = "FG_STOPV3_Function" };

                if (config.hasBg1PlayV || config.hasBg1PlayVR1 || config.hasBg1PlayVR2 || config.hasBg1PlayVR3 || config.hasBg1PlayVS)
                    yield return new NyasmDefinition { Name = "BG1_STOPV3_Function" };

                if (config.hasBg2PlayV || config.hasBg2PlayVR1 || config.hasBg2PlayVR2 || config.hasBg2PlayVR3 || config.hasBg2PlayVS)
                    yield return new NyasmDefinition { Name = "BG2_STOPV3_Function" };
            }
        }

        /// <summary>
        /// The shared WaitDN_Function is yielded whenever any of the four DN flags is set, and
        /// always before the per-channel routines. With only hasAllWaitDN set, the output is
        /// WaitDN_Function followed by ALL_WaitDN_Function.
        /// </summary>
        private IEnumerable<INyasmDefinition> GetWaitDnDefinitions()
        {
            if (config.hasFgWaitDN || config.hasBg1WaitDN || config.hasBg2WaitDN || config.hasAllWaitDN)
                yield return new NyasmDefinition { Name = "WaitDN_Function" };
            if (config.hasFgWaitDN)
                yield return new NyasmDefinition { Name = "FG_WaitDN_Function" };
            if (config.hasBg1WaitDN)
                yield return new NyasmDefinition { Name = "BG1_WaitDN_Function" };
            if (config.hasBg2WaitDN)
                yield return new NyasmDefinition { Name = "BG2_WaitDN_Function" };
            if (config.hasAllWaitDN)
                yield return new NyasmDefinition { Name = "ALL_WaitDN_Function" };
        }

        /// <summary>
        /// The MN family has three flags and no ALL variant. The shared routine appears exactly
        /// when at least one channel routine does.
        /// </summary>
        private IEnumerable<INyasmDefinition> GetWaitMnDefinitions()
        {
            if (config.hasFgWaitMN || config.hasBg1WaitMN || config.hasBg2WaitMN)
                yield return new NyasmDefinition { Name = "WaitMN_Function" };
            if (config.hasFgWaitMN)
                yield return new NyasmDefinition { Name = "FG_WaitMn_Function" };
            if (config.hasBg1WaitMN)
                yield return new NyasmDefinition { Name = "BG1_WaitMN_Function" };
            if (config.hasBg2WaitMN)
                yield return new NyasmDefinition { Name = "BG2_WaitMN_Function" };
        }

        /// <summary>
        /// Same shape as the MN family: a shared WaitTn_Function whenever any of the three channel
        /// flags is set, then one routine per set flag.
        /// </summary>
        private IEnumerable<INyasmDefinition> GetWaitTnDefinitions()
        {
            if (config.hasFgWaitTN || config.hasBg1WaitTN || config.hasBg2WaitTN)
                yield return new NyasmDefinition { Name = "WaitTn_Function" };
            if (config.hasFgWaitTN)
                yield return new NyasmDefinition { Name = "FG_WaitTn_Function" };
            if (config.hasBg1WaitTN)
                yield return new NyasmDefinition { Name = "BG1_WaitTN_Function" };
            if (config.hasBg2WaitTN)
                yield return new NyasmDefinition { Name = "BG2_WaitTN_Function" };
        }

        private IEnumerable<INyasmDefinition> GetWaitVnDefinitions()
        {
            // The shared test covers only the three channel flags; hasAllWaitVN does not bring in
            // WaitVN_Function.
            if (config.hasFgWaitVN || config.hasBg1WaitVN || config.hasBg2WaitVN)
                yield return new NyasmDefinition { Name = "WaitVN_Function" };
            if (config.hasFgWaitVN)
                yield return new NyasmDefinition { Name = "FG_WaitVN_Function" };
            if (config.hasBg1WaitVN)
                yield return new NyasmDefinition { Name = "BG1_WaitVN_Function" };
            if (config.hasBg2WaitVN)
                yield return new NyasmDefinition { Name = "BG2_WaitVN_Function" };
            // ALL_WaitVN_Function is skipped on Y2 even when hasAllWaitVN is set. On other chip
            // groups, with only hasAllWaitVN set, it is the sole routine yielded by this method.
            if (config.hasAllWaitVN && options.ChipGroup != ChipGroup.Y2)
                yield return new NyasmDefinition { Name = "ALL_WaitVN_Function" };
        }

        private IEnumerable<INyasmDefinition> GetPauseResumeDefinitions()
        {
            // Both flags share one routine, so setting hasPauseDown and hasResumeUp together still
            // yields PauseResume_Function only once.
            if (config.hasPauseDown || config.hasResumeUp)
                yield return new NyasmDefinition { Name = "PauseResume_Function" };
        }
    }
}
