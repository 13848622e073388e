/*
 * Turns program feature flags, path lists and compiler option values into Nyasm definitions, each
 * marking a runtime routine or constant that the generated assembly needs. Every method is a lazy
 * iterator: nothing is read or built until the caller enumerates the result, and enumerating twice
 * repeats the checks. Foreground, BG1 and BG2 channel flags select the off-channel and numbered
 * call-function definitions. The ft2_QIO_INT option and the ADSR flag set three interrupt
 * constants, and the per-channel note-on booleans are packed into one bit mask. The methods share
 * no state and each reads only its arguments, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    partial class LegacyDefintiionCollectorNY5 : INyasmDefinitionProvider, INyasmContentProvider
    {


        /// <summary>
        /// Yields zero to three definitions, one for each of foreground, BG1 and BG2. Each is
        /// yielded when any play or single-note flag for that channel is set. The channels are
        /// checked independently, so with FG and BG2 flags but no BG1 flag the result is FG_OFF
        /// then BG2_OFF. Delay, wait, IR and tone flags do not count here.
        /// </summary>
        public IEnumerable<INyasmDefinition> GetOffChannelDefinition(IProgramConfig config)
        {
            // The single-note flag counts alongside the play variants, so a foreground that only
            // plays single notes still gets its off-channel routine.
            if (config.hasFgPlayV ||
                config.hasFgPlayT ||
               config.hasFgPlayM ||
               config.hasFgPlayVS ||
               config.hasFgPlayTS ||
               config.hasFgPlayMS ||
                  config.hasFgPlayVR1 ||
                  config.hasFgPlayVR2 ||
                  config.hasFgPlayVR3 ||
               config.hasFgPlayTR ||
               config.hasFgPlayMR ||
              config.hasFgSingleNote)
            {
                 yield return new NyasmDefinition
                 {
                     Name = NyasmDefinitionName.FG_OFF_Channel_Function
                 };

            }
            if (config.hasBg1PlayV ||
                config.hasBg1PlayT ||
               config.hasBg1PlayM ||
               config.hasBg1PlayVS ||
               config.hasBg1PlayTS ||
               config.hasBg1PlayMS ||
                  config.hasBg1PlayVR1 ||
                  config.hasBg1PlayVR2 ||
                  config.hasBg1PlayVR3 ||
               config.hasBg1PlayTR ||
               config.hasBg1PlayMR ||
              config.hasBg1SingleNote)
            {
                yield return new NyasmDefinition
                {
                    Name = NyasmDefinitionName.BG1_OFF_Channel_Function
                };

            }

            if (config.hasBg2PlayV ||
                config.hasBg2PlayT ||
               config.hasBg2PlayM ||
               config.hasBg2PlayVS ||
               config.hasBg2PlayTS ||
               config.hasBg2PlayMS ||
                  config.hasBg2PlayVR1 ||
                  config.hasBg2PlayVR2 ||
                  config.hasBg2PlayVR3 ||
               config.hasBg2PlayTR ||
               config.hasBg2PlayMR ||
              config.hasBg2SingleNote)
            {
                yield return new NyasmDefinition
                {
                    Name = NyasmDefinitionName.BG2_OFF_Channel_Function
                };
            }
        }

        /// <summary>
        /// Always yields exactly three definitions, QIO_INT, ACTION_INT and MELODY_INT, in that
        /// order. Each has the value 1 or 0, set by comparing the same ft2_QIO_INT option value
        /// with one InterruptService member.
        /// </summary>
        public IEnumerable<INyasmDefinition> GetDefinition(IOptionService options, QCodeProgramOld _prog)
        {
            // The value is 1 only when the option equals the BIOS interrupt service and 0 for any
            // other value, including one that is unset or unrecognised.
            yield return new NyasmDefinition
            {
                Name = NyasmDefinitionName.QIO_INT,
                Value = InterruptService.InterruptServiceBios.Equals(options.GetValue(OptionId.ft2_QIO_INT)) ? CodegenHelper.AsExpression(1) : CodegenHelper.AsExpression(0)
            };
            yield return new NyasmDefinition
            {
                Name = NyasmDefinitionName.ACTION_INT,
                Value = InterruptService.InterruptServiceAction.Equals(options.GetValue(OptionId.ft2_QIO_INT)) ? CodegenHelper.AsExpression(1) : CodegenHelper.AsExpression(0)
            };
            // ADSR mode forces MELODY_INT to 1 whatever the option holds. So with ADSR and the
            // BIOS option, QIO_INT and MELODY_INT are both 1.
            if (_prog.hasAdsrMode)
            {
                yield return new NyasmDefinition
                {
                    Name = NyasmDefinitionName.MELODY_INT,
                    Value = CodegenHelper.AsExpression(1)
                };
            }
            else
            {
                // Without ADSR, melody follows the option like the other two constants.
                yield return new NyasmDefinition
                {
                    Name = NyasmDefinitionName.MELODY_INT,
                    Value = InterruptService.InterruptServiceMelody.Equals(options.GetValue(OptionId.ft2_QIO_INT)) ? CodegenHelper.AsExpression(1) : CodegenHelper.AsExpression(0)
                };
            }
        }

        /// <summary>
        /// Packs the four note-on channel flags into one mask, with channel n on bit n.
        /// </summary>
        public IEnumerable<INyasmDefinition> GetDefinition(QCodeProgramOld _prog)
        {
            // Example: with note-on on channels 0 and 2 only, sweep becomes 0x01 | 0x04 = 0x05 and
            // is emitted as that value.
            int sweep = 0x00;
            if (_prog.noteOnCh0) { sweep |= 0x01; }
            if (_prog.noteOnCh1) { sweep |= 0x02; }
            if (_prog.noteOnCh2) { sweep |= 0x04; }
            if (_prog.noteOnCh3) { sweep |= 0x08; }
            // When no channel has note-on, nothing is yielded. NoteOn_CH is then left out entirely
            // instead of being defined as 0.
            if (sweep > 0)
            {
                yield return new NyasmDefinition
                {
                    Name = NyasmDefinitionName.NoteOn_CH,
                    Value = CodegenHelper.AsExpression(sweep)
                };
            }
        }

        /// <summary>
        /// Yields BG1_FUNCTION only when the path service reports at least one BG1 path. CALL2 also
        /// needs that path and at least one BG1 command flag, so flags without paths yield nothing.
        /// </summary>
        public IEnumerable<INyasmDefinition> GetBg1Definition(IPathService pathService, IProgramConfig config)
        {
            if (pathService.Bg1Paths.Any())
            {
                yield return new NyasmDefinition
                {
                    Name = NyasmDefinitionName.BG1_FUNCTION
                };
                // This list is wider than the off-channel one: it adds delay, IR transmit, A-play,
                // waits, tone and PWM output, but leaves out single note.
                if (config.hasBg1Delay ||
                config.hasBg1PlayM ||
                config.hasBg1PlayMR ||
                config.hasBg1PlayMS ||
                config.hasBg1PlayT ||
                config.hasBg1PlayTR ||
                config.hasBg1PlayTS ||
                config.hasBg1PlayV ||
                config.hasBg1PlayVR1 ||
                config.hasBg1PlayVR2 ||
                config.hasBg1PlayVR3 ||
                config.hasBg1PlayVS ||
                config.hasBg1IrTx ||
                config.hasBg1PlayA ||
                config.hasBg1PlayAS ||
                config.hasBg1WaitAN ||
                config.hasBg1WaitVN ||
                config.hasBg1WaitDN ||
                config.hasBg1WaitMN ||
                config.hasBg1WaitTN ||
                config.hasBg1ToneOutput ||
                config.hasBg1PwmOut ||
                config.hasBg1WaitPN)
                {
                    yield return new NyasmDefinition
                       {
                           Name = NyasmDefinitionName.CALL2_Function
                       };
                }
            }
        }

        /// <summary>
        /// Mirrors the BG1 method for the second background channel, with Bg2Paths gating
        /// BG2_FUNCTION and the BG2 flags adding CALL3.
        /// </summary>
        public IEnumerable<INyasmDefinition> GetBg2Definition(IPathService pathService, IProgramConfig config)
        {
            if (pathService.Bg2Paths.Any())
            {

                yield return new NyasmDefinition
                {
                    Name = NyasmDefinitionName.BG2_FUNCTION
                };

                if (config.hasBg2Delay ||
                config.hasBg2PlayM ||
                config.hasBg2PlayMR ||
                config.hasBg2PlayMS ||
                config.hasBg2PlayT ||
                config.hasBg2PlayTR ||
                config.hasBg2PlayTS ||
                config.hasBg2PlayV ||
                config.hasBg2PlayVR1 ||
                config.hasBg2PlayVR2 ||
                config.hasBg2PlayVR3 ||
                config.hasBg2PlayVS ||
                config.hasBg2IrTx ||
                config.hasBg2PlayA ||
                config.hasBg2PlayAS ||
                config.hasBg2WaitAN ||
                config.hasBg2WaitVN ||
                config.hasBg2WaitDN ||
                config.hasBg2WaitMN ||
                config.hasBg2WaitTN ||
                config.hasBg2ToneOutput ||
                config.hasBg2PwmOut ||
                config.hasBg2WaitPN)
                {
                    yield return new NyasmDefinition
                       {
                           Name = NyasmDefinitionName.CALL3_Function
                       };
                }
            }

        }

        /// <summary>
        /// Any MSR play flag on any of the three channels yields CALL7, CALL8 and CALL9 together,
        /// in that order. With none set, the sequence is empty.
        /// </summary>
        public IEnumerable<INyasmDefinition> GetCallDefinition(IProgramConfig config)
        {
            if (config.hasFgPlayMSR ||
                config.hasBg1PlayMSR ||
                config.hasBg2PlayMSR)
            {
                yield return new NyasmDefinition { Name = NyasmDefinitionName.CALL7_Function };
                yield return new NyasmDefinition { Name = NyasmDefinitionName.CALL8_Function };
                yield return new NyasmDefinition { Name = NyasmDefinitionName.CALL9_Function };
            }
        }

        /// <summary>
        /// Yields at most one definition, CALL6, when any of a long set of channel-independent or
        /// per-channel conditions holds.
        /// </summary>
        public IEnumerable<INyasmDefinition> GetDefinition(IProgramConfig config, IOptionService options)
        {
            // Besides the play, delay, wait, IR, tone and PWM flags for all three channels, two
            // option checks also count. One is the ft2_ChOut_Ch2 option being set. The other is
            // the serial control mode option being set and equal to ST. The 1KHz flag counts as
            // well. Single-note flags are not part of this list.
            if (config.hasFgPlayV ||
                config.hasBg1PlayV ||
                config.hasBg2PlayV ||
                config.hasFgPlayVS ||
                config.hasBg1PlayVS ||
                config.hasBg2PlayVS ||
                config.hasFgPlayM ||
                config.hasBg1PlayM ||
                config.hasBg2PlayM ||
                config.hasFgPlayMR ||
                config.hasBg1PlayMR ||
                config.hasBg2PlayMR ||
                config.hasFgPlayMS ||
                config.hasBg1PlayMS ||
                config.hasBg2PlayMS ||
                config.hasFgPlayT ||
                config.hasBg1PlayT ||
                config.hasBg2PlayT ||
                config.hasFgPlayTR ||
                config.hasBg1PlayTR ||
                config.hasBg2PlayTR ||
                config.hasFgPlayTS ||
                config.hasBg1PlayTS ||
                config.hasBg2PlayTS ||
                config.hasFgPlayS ||
                config.hasBg1PlayS ||
                config.hasBg2PlayS ||
                config.hasFgDelay ||
                config.hasBg1Delay ||
                config.hasBg2Delay ||
                options.IsOptionSet(OptionId.ft2_ChOut_Ch2) ||
                config.hasFgIrTx ||
                config.hasBg1IrTx ||
                config.hasBg2IrTx ||
                (options.IsOptionSet(OptionId.ft2_SerialControlMode) && SerialControlMode.ST.Equals(options.GetValue(OptionId.ft2_SerialControlMode))) ||
                config.hasFgPlayA ||
                config.hasBg1PlayA ||
                config.hasBg2PlayA ||
                config.hasFgPlayAS ||
                config.hasBg1PlayAS ||
                config.hasBg2PlayAS ||
                config.has1KHz ||
                config.hasFgWaitAN ||
                config.hasFgWaitDN ||
                config.hasFgWaitMN ||
                config.hasFgWaitTN ||
                config.hasFgWaitVN ||
                config.hasBg1WaitAN ||
                config.hasBg1WaitDN ||
                config.hasBg1WaitMN ||
                config.hasBg1WaitTN ||
                config.hasBg1WaitVN ||
                config.hasBg2WaitAN ||
                config.hasBg2WaitDN ||
                config.hasBg2WaitMN ||
                config.hasBg2WaitTN ||
                config.hasBg2WaitVN ||
                config.hasFgToneOutput ||
                config.hasBg1ToneOutput ||
                config.hasBg2ToneOutput ||
                config.hasFgPwmOut ||
                config.hasFgWaitPN ||
                config.hasBg1PwmOut ||
                config.hasBg1WaitPN ||
                config.hasBg2PwmOut ||
                config.hasBg2WaitPN)
            {
                // The condition is an OR, so CALL6 is yielded once however many of the checks
                // match.
                yield return new NyasmDefinition
                {
                    Name = NyasmDefinitionName.CALL6_Function
                };
            }
        }
    }
}
