/*
 * Decides which named NYASM definitions the generated program needs. Each method is a lazy
 * iterator that yields one definition, or none, when its condition holds; GenWait can yield up to
 * four. Path-based checks ask IPathService about foreground paths by name, and config-based checks
 * read boolean flags on IProgramConfig. The methods share no state, so the results depend only on
 * the arguments, and the conditions are evaluated only when a caller enumerates the result.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    internal partial class LegacyDefintiionCollectorNY5 : INyasmDefinitionProvider, INyasmContentProvider
    {
        /// <summary>
        /// Yields User_Interrupt_Function when a foreground path named Interrupt exists.
        /// </summary>
        public IEnumerable<INyasmDefinition> GenInterruptProcesses(IPathService paths)
        {
            // Only the presence of the path is checked, so an Interrupt path with zero steps still
            // yields the definition, unlike Main, Sleep and Wakeup.
            if (paths.ContainsFgPath("Interrupt"))
            {
                yield return new NyasmDefinition()
                                 {
                                     Name = "User_Interrupt_Function"
                                 };
            }
        }

        /// <summary>
        /// USER_MAIN_FUNCTION is the entry point for the script.
        /// </summary>
        public IEnumerable<INyasmDefinition> GenMainProcess(IPathService paths)
        {
            // The short-circuiting && keeps GetFgPath from being called unless the path exists. A
            // Main path with zero entries in StepsImpl yields nothing.
            if (paths.ContainsFgPath("Main") && paths.GetFgPath("Main").StepsImpl.Count > 0)
            {
                yield return new NyasmDefinition()
                                 {
                                     Name = "USER_MAIN_FUNCTION"
                                 };
            }
        }

        public IEnumerable<INyasmDefinition> GenSleepMode(IPathService paths)
        {
            // The same rule as Main applies: the Sleep path must exist and have at least one step.
            if (paths.ContainsFgPath("Sleep") && paths.GetFgPath("Sleep").StepsImpl.Count > 0)
            {
                yield return new NyasmDefinition()
                                 {
                                     Name = "Sleep_Function"
                                 };
            }
        }

        public IEnumerable<INyasmDefinition> GenWakeUp(IPathService paths)
        {
            // The same rule applies again: the Wakeup path must exist and have at least one step.
            if (paths.ContainsFgPath("Wakeup") && paths.GetFgPath("Wakeup").StepsImpl.Count > 0)
            {
                yield return new NyasmDefinition()
                                 {
                                     Name = "WakeUp_Function"
                                 };
            }
        }

        public IEnumerable<INyasmDefinition> GenQio(IProgramConfig config, IWavMarkService wavemarkStates)
        {
            // One wavemark item is enough to emit QIO_FUNCTION even when hasQio is false, and
            // Any() stops at that first item.
            if (config.hasQio || wavemarkStates.Items.Any())
                yield return new NyasmDefinition()
                {
                    Name = "QIO_FUNCTION"
                };
        }


        public IEnumerable<INyasmDefinition> GenWait(IProgramConfig config)
        {
            // Any listed wait flag on any of the three channels emits the shared Wait_Function
            // once. For example, if only hasBg2WaitPN is true, the method yields two definitions:
            // Wait_Function and BG2_WAIT_Function.
            if (config.hasFgWaitVN || config.hasBg1WaitVN || config.hasBg2WaitVN || config.hasFgWaitMN || config.hasBg1WaitMN || config.hasBg2WaitMN ||
                config.hasFgWaitTN || config.hasBg1WaitTN || config.hasBg2WaitTN || config.hasFgWaitDN || config.hasBg1WaitDN || config.hasBg2WaitDN ||
                config.hasFgWaitPN || config.hasBg1WaitPN || config.hasBg2WaitPN)
                yield return new NyasmDefinition()
                {
                    Name = "Wait_Function"
                };

            // This check and the two below each test only one channel's flags, so every channel
            // with waits adds its own definition after the shared one.
            if (config.hasFgWaitVN || config.hasFgWaitMN || config.hasFgWaitTN || config.hasFgWaitDN || config.hasFgWaitAN || config.hasFgWaitPN)
                yield return new NyasmDefinition()
                {
                    Name = "FG_WAIT_Function"
                };

            if (config.hasBg1WaitVN || config.hasBg1WaitMN || config.hasBg1WaitTN || config.hasBg1WaitDN || config.hasBg1WaitAN || config.hasBg1WaitPN)
                yield return new NyasmDefinition()
                {
                    Name = "BG1_WAIT_Function"
                };

            if (config.hasBg2WaitVN || config.hasBg2WaitMN || config.hasBg2WaitTN || config.hasBg2WaitDN || config.hasBg2WaitAN || config.hasBg2WaitPN)
                yield return new NyasmDefinition()
                {
                    Name = "BG2_WAIT_Function"
                };
        }

        public IEnumerable<INyasmDefinition> GenSingleNote(IProgramConfig config)
        {
            // Only one definition is emitted, however many channels use single notes.
            if (config.hasFgSingleNote || config.hasBg1SingleNote || config.hasBg2SingleNote)
                yield return new NyasmDefinition()
                {
                    Name = "SingleNote_Function"
                };
        }


        public IEnumerable<INyasmDefinition> GenRampMacros(IProgramConfig config)
        {

            // A single RAMP_Function covers every play, single-note, tone-output and ramp flag.
            // Because the single-note flags are included here, any config that yields
            // SingleNote_Function also yields RAMP_Function.
            if (config.hasFgPlayV || config.hasFgPlayM || config.hasFgPlayT || config.hasFgPlayVS || config.hasFgPlayMS || config.hasFgPlayTS || config.hasFgPlayVR1 ||
                config.hasFgPlayVR2 || config.hasFgPlayVR3 || config.hasFgPlayTR || config.hasFgPlayMR || config.hasBg1PlayV

                || config.hasBg1PlayM || config.hasBg1PlayT || config.hasBg1PlayVS || config.hasBg1PlayMS || config.hasBg1PlayTS || config.hasBg1PlayVR1

                || config.hasBg1PlayVR2 || config.hasBg1PlayVR3 || config.hasBg1PlayTR || config.hasBg1PlayMR || config.hasBg2PlayV || config.hasBg2PlayM

                || config.hasBg2PlayT || config.hasBg2PlayVS || config.hasBg2PlayMS || config.hasBg2PlayTS || config.hasBg2PlayVR1 || config.hasBg2PlayVR2

                || config.hasBg2PlayVR3 || config.hasBg2PlayTR || config.hasBg2PlayMR || config.hasFgSingleNote || config.hasBg1SingleNote || config.hasBg2SingleNote

                || config.has1KHz || config.hasRampDn || config.hasRampUp || config.hasFgToneOutput || config.hasBg1ToneOutput || config.hasBg2ToneOutput)
                yield return new NyasmDefinition()
                {
                    Name = "RAMP_Function"
                };
        }

        public IEnumerable<INyasmDefinition> GenStop(IProgramConfig config)
        {
            // STOPALL_FUNCTION depends solely on hasStop.
            if (config.hasStop)
                yield return new NyasmDefinition()
                {
                    Name = "STOPALL_FUNCTION"
                };
        }
    }
}
