/*
 * Decides which optional Nyasm helper routines a program needs, turning program, configuration,
 * path, option and mark-service state into named definitions. Each method is a lazy iterator that
 * yields nothing when its triggering flags are all off and otherwise yields one or two definitions
 * with only a name. The one exception is Action_Loop_Channel, which carries a value. The methods
 * share no state, so their call order does not matter, and inputs are read when the result is
 * enumerated, not when the method is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Q = Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.CodeGen;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    internal partial class LegacyDefintiionCollectorNY5 :
        INyasmDefinitionProvider
        , INyasmContentProvider
    {


        public IEnumerable<INyasmDefinition> ReServeFunction(QCodeProgramOld prog)
        {
            if (prog.HasActionLoop)
            {
                // The loop packs ActionLoop entries 7 down to 0 into one byte, so the channel
                // value stays in 0..255. For example, true at indexes 0 and 3 gives 1 + 8 = 9.
                // Entries above index 7 are never read.
                int a_loop = 0;
                for (int i = 7; i >= 0; i--)
                    if (prog.ActionLoop[i]) a_loop += (1 << i);

                yield return new NyasmDefinition()
                {
                    Name = "Action_Loop_Function"
                };
                yield return new NyasmDefinition()
                {
                    Name = "Action_Loop_Channel",
                    Value = a_loop.AsExpression()
                };

            }
        }

        /// <summary>
        /// The check runs on first enumeration, so an empty service yields no definition at all.
        /// </summary>
        public IEnumerable<INyasmDefinition> WaveMarkFunction(IWavMarkService wavemarkStates)
        {
            if (!wavemarkStates.Items.Any())
                yield break;

            yield return new NyasmDefinition()
            {
                Name = "WaveMark_Function"
            };
        }


        public IEnumerable<INyasmDefinition> RPTBackupFunction(
            IProgramConfig config,
            IPathService paths)
        {
            // The backup routine is emitted if any play variant (T, TS, TR, M, MS, MR) is used on
            // the foreground or either background channel, or if Qio or an Interrupt foreground
            // path is present. Nothing is yielded only when every one of these is absent.
            if (
                !config.hasFgPlayT
                && !config.hasBg1PlayT
                && !config.hasBg2PlayT
                && !config.hasFgPlayTS
                && !config.hasBg1PlayTS
                && !config.hasBg2PlayTS
                && !config.hasFgPlayTR
                && !config.hasBg1PlayTR
                && !config.hasBg2PlayTR
                && !config.hasFgPlayM
                && !config.hasBg1PlayM
                && !config.hasBg2PlayM
                && !config.hasFgPlayMS
                && !config.hasBg1PlayMS
                && !config.hasBg2PlayMS
                && !config.hasFgPlayMR
                && !config.hasBg1PlayMR
                && !config.hasBg2PlayMR
                && !config.hasQio
                && !paths.ContainsFgPath("Interrupt")
                )
                yield break;

            yield return new NyasmDefinition()
            {
                Name = "RPT_BACKUP_Function"
            };
        }
        public IEnumerable<INyasmDefinition> ClearMTFFunction(
            IProgramConfig config)
        {
            // A stop on either background channel is enough to need the routine.
            if (!config.hasStopBG1 && !config.hasStopBG2)
                yield break;

            yield return new NyasmDefinition()
            {
                Name = "Clear_MTF_Function"
            };
        }

        public IEnumerable<INyasmDefinition> NopDelayFunction(
            IProgramConfig config,
            IOptionService options)
        {
            // The delay routine is needed by the 1KHz flag, the Cgrom23M option, IR transmit on
            // any channel, or IRTX serial control mode. Any one of these triggers it.
            if (
                !config.has1KHz
                && !options.IsOptionSet(OptionId.Cgrom23M)
                && !config.hasFgIrTx
                && !config.hasBg1IrTx
                && !config.hasBg2IrTx
                && !SerialControlMode.IRTX.Equals(options.GetValue(OptionId.SerialControl))
                )
                yield break;

            yield return new NyasmDefinition()
            {
                Name = "Nop_Delay_Function"
            };
        }

        public IEnumerable<INyasmDefinition> OffPctFunction(
            IProgramConfig config)
        {
            // Any channel delay or StopM needs both OFF_PCT_FUNCTION and Clear_PlaymF_Function,
            // which are yielded together in that order.
            if (!config.hasFgDelay
                    && !config.hasBg1Delay
                    && !config.hasBg2Delay
                    && !config.hasStopM)
                yield break;

            yield return new NyasmDefinition()
            {
                Name = "OFF_PCT_FUNCTION"
            };

            yield return new NyasmDefinition()
            {
                Name = "Clear_PlaymF_Function"
            };

        }

        public IEnumerable<INyasmDefinition> MelodyMarkFunction(
            IMelodyMarkService melodymarkStates
            ,QCodeProgramOld _prog)
        {
            // The two checks are independent, so both definitions, either one, or neither may be
            // yielded.
            if (melodymarkStates.Items.Any() || _prog.mdbContainsMark)
            {
                yield return new NyasmDefinition()
                {
                    Name = "MelodyMark_Function"
                };
            }

            // The threshold is inclusive: a count of 16 yields Over_16_melodymark, but 15 does
            // not.
            if (_prog.maxMelodyMarkPathCount >= 16)
            {
                yield return new NyasmDefinition()
                {
                    Name = "Over_16_melodymark"
                };
            }
        }



        /// <summary>
        /// The 8-bit and 16-bit left shift flags are checked separately, so both definitions can
        /// appear together.
        /// </summary>
        public IEnumerable<INyasmDefinition> LiftShiftF(IProgramConfig config)
        {
            if (config.hasLShift)
            {
                yield return new NyasmDefinition()
                {
                    Name = "L_SHIFT_FUNCTION"
                };
            }

            if (config.hasLShift16)
            {
                yield return new NyasmDefinition()
                {
                    Name = "L_SHIFT16_Function"
                };
            }
        }
        public IEnumerable<INyasmDefinition> RightShiftF(IProgramConfig config)
        {
            if (config.hasRShift)
            {
                yield return new NyasmDefinition()
                {
                    Name = "R_SHIFT_FUNCTION"
                };
            }
        }

    }
}
