/*
 * Chooses which named Nyasm routine definitions the code generator must include for the V play, VS
 * play, pause and resume commands, by testing boolean flags on an IProgramConfig. Each method is
 * an iterator that yields NyasmDefinition objects carrying only a Name, so the flags are read only
 * when the caller enumerates the result, and no state is kept between calls. The methods do not
 * depend on one another and can be called in any order. Within each method, shared routines are
 * tested first and the FG, BG1 and BG2 variants follow, with a shared routine emitted whenever any
 * variant needs it.
 */
using System.Collections;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    internal partial class LegacyDefintiionCollectorNY5 : INyasmDefinitionProvider,
        INyasmContentProvider
    {

        /// <summary>
        /// Yields the play routines for the plain and VS forms, plus the separate R routines, which
        /// depend only on the R2 and R3 flags.
        /// </summary>
        public IEnumerable<INyasmDefinition> GetNyasmDefinitions(IProgramConfig config)
        {
            // Any one of the six plain or VS flags pulls in the shared routine; for example, a
            // config with only hasBg1PlayVS set yields PLAYV_FUNCTION and then BG1_PLAYV_FUNCTION.
            if (config.hasFgPlayV || config.hasBg1PlayV || config.hasBg2PlayV ||
                config.hasFgPlayVS || config.hasBg1PlayVS || config.hasBg2PlayVS)
                yield return new NyasmDefinition() { Name = "PLAYV_FUNCTION" };

            // The R flags are not tested here, so a config with only hasFgPlayVR2 gets no
            // PLAYV_FUNCTION or FG_PLAYV_FUNCTION from this method.
            if (config.hasFgPlayV || config.hasFgPlayVS) yield return new NyasmDefinition() { Name = "FG_PLAYV_FUNCTION" };
            if (config.hasBg1PlayV || config.hasBg1PlayVS) yield return new NyasmDefinition() { Name = "BG1_PLAYV_FUNCTION" };
            if (config.hasBg2PlayV || config.hasBg2PlayVS) yield return new NyasmDefinition() { Name = "BG2_PLAYV_FUNCTION" };

            // R1 flags appear nowhere in this method, so hasFgPlayVR1 alone makes it yield
            // nothing.
            if (config.hasFgPlayVR2 || config.hasFgPlayVR3)
                yield return new NyasmDefinition() { Name = "FG_PlayV_R_Function" };

            if (config.hasBg1PlayVR2 || config.hasBg1PlayVR3)
                yield return new NyasmDefinition() { Name = "BG1_PlayV_R_Function" };

            if (config.hasBg2PlayVR2 || config.hasBg2PlayVR3)
                yield return new NyasmDefinition() { Name = "BG2_PlayV_R_Function" };
        }

        /// <summary>
        /// Yields the VS routines. The shared PlayVS_Function depends only on the plain VS flags,
        /// while each variant routine also accepts its R1 to R3 flags.
        /// </summary>
        public IEnumerable<INyasmDefinition> GetNyasmDefinitions_PROG(IProgramConfig config)
        {
            if (config.hasFgPlayVS
                || config.hasBg1PlayVS
                || config.hasBg2PlayVS)
                yield return new NyasmDefinition() { Name = "PlayVS_Function" };

            // Example: only hasFgPlayVSR1 set yields FG_PlayVS_Function alone, with neither the
            // shared routine nor PlayVS_R_Function.
            if (
                config.hasFgPlayVS
                || config.hasFgPlayVSR1
                || config.hasFgPlayVSR2
                || config.hasFgPlayVSR3)
                yield return new NyasmDefinition() { Name = "FG_PlayVS_Function" };
            if (
                config.hasBg1PlayVS
                || config.hasBg1PlayVSR1
                || config.hasBg1PlayVSR2
                || config.hasBg1PlayVSR3)
                yield return new NyasmDefinition() { Name = "BG1_PlayVS_Function" };
            if (
                config.hasBg2PlayVS
                || config.hasBg2PlayVSR1
                || config.hasBg2PlayVSR2
                || config.hasBg2PlayVSR3)
                yield return new NyasmDefinition() { Name = "BG2_PlayVS_Function" };

            // One shared R routine covers all three variants and is emitted for any R2 or R3 VS
            // flag; R1 does not trigger it.
            if (config.hasFgPlayVSR2
                || config.hasFgPlayVSR3
                || config.hasBg1PlayVSR2
                || config.hasBg1PlayVSR3
                || config.hasBg2PlayVSR2
                || config.hasBg2PlayVSR3)
                yield return new NyasmDefinition() { Name = "PlayVS_R_Function" };
        }
        /// <summary>
        /// A variant counts as in use here when its PlayV, VR1, VR2, VR3 or VS flag is set; its VSR
        /// flags do not count. The same three hasPauseN/variant pairs are repeated in five
        /// conditions, so any change to that set must be made in every copy.
        /// </summary>
        public IEnumerable<INyasmDefinition> GetNyasmDefinitions_PAUSEV(IProgramConfig config)
        {
            // hasPause1, hasPause2 and hasPause3 are paired with FG, BG1 and BG2 respectively, and
            // each pairing only counts when that variant is in use.
            if (config.hasPauseV
                || (config.hasPause1 && (config.hasFgPlayV || config.hasFgPlayVR1 || config.hasFgPlayVR2 || config.hasFgPlayVR3 || config.hasFgPlayVS))
                || (config.hasPause2 && (config.hasBg1PlayV || config.hasBg1PlayVR1 || config.hasBg1PlayVR2 || config.hasBg1PlayVR3 || config.hasBg1PlayVS))
                || (config.hasPause3 && (config.hasBg2PlayV || config.hasBg2PlayVR1 || config.hasBg2PlayVR2 || config.hasBg2PlayVR3 || config.hasBg2PlayVS)))
                yield return new NyasmDefinition() { Name = "PAUSEV_FUNCTION" };

            // Variant pause routines need some PauseV flag. hasPause1 with FG in use but no PauseV
            // flag yields PAUSEV_FUNCTION and all four PauseVn routines, but not
            // FG_PAUSEV_Function.
            if (config.hasPauseV || config.hasPauseV1 || config.hasPauseV2 || config.hasPauseV3 || config.hasPauseV4)
            {
                if (config.hasFgPlayV || config.hasFgPlayVR1 || config.hasFgPlayVR2 || config.hasFgPlayVR3 || config.hasFgPlayVS)
                    yield return new NyasmDefinition() { Name = "FG_PAUSEV_Function" };
                if (config.hasBg1PlayV || config.hasBg1PlayVR1 || config.hasBg1PlayVR2 || config.hasBg1PlayVR3 || config.hasBg1PlayVS)
                    yield return new NyasmDefinition() { Name = "BG1_PAUSEV_Function" };
                if (config.hasBg2PlayV || config.hasBg2PlayVR1 || config.hasBg2PlayVR2 || config.hasBg2PlayVR3 || config.hasBg2PlayVS)
                    yield return new NyasmDefinition() { Name = "BG2_PAUSEV_Function" };
            }
            // The PauseVn names run one below their flags, so hasPauseV1 selects PauseV0_Function
            // and hasPauseV4 selects PauseV3_Function. Whenever the paired condition holds, all
            // four of these routines are emitted together.
            if (config.hasPauseV1 || (
                (config.hasPause1 && (config.hasFgPlayV || config.hasFgPlayVR1 || config.hasFgPlayVR2 || config.hasFgPlayVR3 || config.hasFgPlayVS)) ||
                (config.hasPause2 && (config.hasBg1PlayV || config.hasBg1PlayVR1 || config.hasBg1PlayVR2 || config.hasBg1PlayVR3 || config.hasBg1PlayVS)) ||
                (config.hasPause3 && (config.hasBg2PlayV || config.hasBg2PlayVR1 || config.hasBg2PlayVR2 || config.hasBg2PlayVR3 || config.hasBg2PlayVS))))
                yield return new NyasmDefinition() { Name = "PauseV0_Function" };

            if (config.hasPauseV2 || (
                (config.hasPause1 && (config.hasFgPlayV || config.hasFgPlayVR1 || config.hasFgPlayVR2 || config.hasFgPlayVR3 || config.hasFgPlayVS)) ||
                (config.hasPause2 && (config.hasBg1PlayV || config.hasBg1PlayVR1 || config.hasBg1PlayVR2 || config.hasBg1PlayVR3 || config.hasBg1PlayVS)) ||
                (config.hasPause3 && (config.hasBg2PlayV || config.hasBg2PlayVR1 || config.hasBg2PlayVR2 || config.hasBg2PlayVR3 || config.hasBg2PlayVS))
                ))
                yield return new NyasmDefinition() { Name = "PauseV1_Function" };
            if (config.hasPauseV3 || (
                (config.hasPause1 && (config.hasFgPlayV || config.hasFgPlayVR1 || config.hasFgPlayVR2 || config.hasFgPlayVR3 || config.hasFgPlayVS)) ||
                (config.hasPause2 && (config.hasBg1PlayV || config.hasBg1PlayVR1 || config.hasBg1PlayVR2 || config.hasBg1PlayVR3 || config.hasBg1PlayVS)) ||
                (config.hasPause3 && (config.hasBg2PlayV || config.hasBg2PlayVR1 || config.hasBg2PlayVR2 || config.hasBg2PlayVR3 || config.hasBg2PlayVS))
                ))
                yield return new NyasmDefinition() { Name = "PauseV2_Function" };
            if (config.hasPauseV4 || (
                (config.hasPause1 && (config.hasFgPlayV || config.hasFgPlayVR1 || config.hasFgPlayVR2 || config.hasFgPlayVR3 || config.hasFgPlayVS)) ||
                (config.hasPause2 && (config.hasBg1PlayV || config.hasBg1PlayVR1 || config.hasBg1PlayVR2 || config.hasBg1PlayVR3 || config.hasBg1PlayVS)) ||
                (config.hasPause3 && (config.hasBg2PlayV || config.hasBg2PlayVR1 || config.hasBg2PlayVR2 || config.hasBg2PlayVR3 || config.hasBg2PlayVS))
                ))
                yield return new NyasmDefinition() { Name = "PauseV3_Function" };
        }
        /// <summary>
        /// Mirrors the pause method with the Resume flags, but yields the ResumeVn routines before
        /// the variant routines, so the output order differs from the pause method.
        /// </summary>
        public IEnumerable<INyasmDefinition> GetNyasmDefinitions_RESUMEV(IProgramConfig config)
        {
            // Example: hasResume2 with hasBg1PlayVR3 set yields ResumeV_Function and ResumeV0 to
            // ResumeV3, but no BG1_ResumeV_Function, because no ResumeV flag is set.
            if (config.hasResumeV
                || (config.hasResume1 && (config.hasFgPlayV || config.hasFgPlayVR1 || config.hasFgPlayVR2 || config.hasFgPlayVR3 || config.hasFgPlayVS))
                || (config.hasResume2 && (config.hasBg1PlayV || config.hasBg1PlayVR1 || config.hasBg1PlayVR2 || config.hasBg1PlayVR3 || config.hasBg1PlayVS))
                || (config.hasResume3 && (config.hasBg2PlayV || config.hasBg2PlayVR1 || config.hasBg2PlayVR2 || config.hasBg2PlayVR3 || config.hasBg2PlayVS))
            )
                yield return new NyasmDefinition() { Name = "ResumeV_Function" };

            // As in the pause method, hasResumeV1 maps to ResumeV0_Function, and each later flag
            // is likewise offset by one.
            if (config.hasResumeV1 || (
                   (config.hasResume1 && (config.hasFgPlayV || config.hasFgPlayVR1 || config.hasFgPlayVR2 || config.hasFgPlayVR3 || config.hasFgPlayVS)) ||
                   (config.hasResume2 && (config.hasBg1PlayV || config.hasBg1PlayVR1 || config.hasBg1PlayVR2 || config.hasBg1PlayVR3 || config.hasBg1PlayVS)) ||
                   (config.hasResume3 && (config.hasBg2PlayV || config.hasBg2PlayVR1 || config.hasBg2PlayVR2 || config.hasBg2PlayVR3 || config.hasBg2PlayVS))
                ))
                yield return new NyasmDefinition() { Name = "ResumeV0_Function" };

            if (config.hasResumeV2 || (
                   (config.hasResume1 && (config.hasFgPlayV || config.hasFgPlayVR1 || config.hasFgPlayVR2 || config.hasFgPlayVR3 || config.hasFgPlayVS)) ||
                   (config.hasResume2 && (config.hasBg1PlayV || config.hasBg1PlayVR1 || config.hasBg1PlayVR2 || config.hasBg1PlayVR3 || config.hasBg1PlayVS)) ||
                   (config.hasResume3 && (config.hasBg2PlayV || config.hasBg2PlayVR1 || config.hasBg2PlayVR2 || config.hasBg2PlayVR3 || config.hasBg2PlayVS))
                ))
                yield return new NyasmDefinition() { Name = "ResumeV1_Function" };

            if (config.hasResumeV3 || (
                   (config.hasResume1 && (config.hasFgPlayV || config.hasFgPlayVR1 || config.hasFgPlayVR2 || config.hasFgPlayVR3 || config.hasFgPlayVS)) ||
                   (config.hasResume2 && (config.hasBg1PlayV || config.hasBg1PlayVR1 || config.hasBg1PlayVR2 || config.hasBg1PlayVR3 || config.hasBg1PlayVS)) ||
                   (config.hasResume3 && (config.hasBg2PlayV || config.hasBg2PlayVR1 || config.hasBg2PlayVR2 || config.hasBg2PlayVR3 || config.hasBg2PlayVS))
                ))
                yield return new NyasmDefinition() { Name = "ResumeV2_Function" };

            if (config.hasResumeV4 || (
                    (config.hasResume1 && (config.hasFgPlayV || config.hasFgPlayVR1 || config.hasFgPlayVR2 || config.hasFgPlayVR3 || config.hasFgPlayVS)) ||
                    (config.hasResume2 && (config.hasBg1PlayV || config.hasBg1PlayVR1 || config.hasBg1PlayVR2 || config.hasBg1PlayVR3 || config.hasBg1PlayVS)) ||
                    (config.hasResume3 && (config.hasBg2PlayV || config.hasBg2PlayVR1 || config.hasBg2PlayVR2 || config.hasBg2PlayVR3 || config.hasBg2PlayVS))
                ))
                yield return new NyasmDefinition() { Name = "ResumeV3_Function" };

            // The per-variant routines need at least one of the five ResumeV flags, and the
            // variant must be in use through the same five play flags that the pairings above use.
            if (config.hasResumeV || config.hasResumeV1 || config.hasResumeV2 || config.hasResumeV3 || config.hasResumeV4)
            {
                if (config.hasFgPlayV || config.hasFgPlayVS ||  config.hasFgPlayVR1 || config.hasFgPlayVR2 || config.hasFgPlayVR3)
                    yield return new NyasmDefinition() { Name = "FG_ResumeV_Function" };
                if (config.hasBg1PlayV || config.hasBg1PlayVS || config.hasBg1PlayVR1 || config.hasBg1PlayVR2 || config.hasBg1PlayVR3)
                    yield return new NyasmDefinition() { Name = "BG1_ResumeV_Function" };
                if (config.hasBg2PlayV || config.hasBg2PlayVS || config.hasBg2PlayVR1 || config.hasBg2PlayVR2 || config.hasBg2PlayVR3)
                    yield return new NyasmDefinition() { Name = "BG2_ResumeV_Function" };
            }
        }
    }
}
