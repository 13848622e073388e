/*
 * Turns compiler options, service state and the program itself into NYASM symbol definitions, with
 * each static helper covering one feature and yielding zero or more NyasmDefinition entries. The
 * helpers are independent and share no state; each reads only the services passed to it. Because
 * they are iterators, nothing is computed until the returned sequence is enumerated, so
 * FdModeDefinitions walks the program only at that point. Most helpers emit a symbol only when its
 * feature is present, so a missing symbol itself carries meaning for the assembler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors {
    partial class LegacyDefintiionCollectorNY5 : INyasmDefinitionProvider, INyasmContentProvider {
        /// <summary>
        /// Yields a bare TABLE flag only when the table service holds at least one item; an empty
        /// table set yields nothing.
        /// </summary>
        private static IEnumerable<INyasmDefinition> TableDefinitions(ITableService tables) {
            if (tables.Items.Any()) {
                yield return new NyasmDefinition() { Name = "TABLE" };
            }
        }

        private static IEnumerable<INyasmDefinition> TimebaseDefinitions(IOptionService options) {
            // Timebase is cast to int, and exactly one TIMEBASE definition is yielded every time.
            yield return new NyasmDefinition() { Name = "TIMEBASE", Value = CodegenHelper.AsExpression((int)options.Timebase) };
        }

        private static IEnumerable<INyasmDefinition> RandomDefinitions(IOptionService options) {
            // Zero or negative Random yields no RandomMax symbol; for example, Random = 16 yields
            // RandomMax with value 16.
            if (options.Random > 0) {
                yield return new NyasmDefinition() { Name = "RandomMax", Value = CodegenHelper.AsExpression(options.Random), Comment = "Random range" };
            }
        }

        private static IEnumerable<INyasmDefinition> AudioModeDefinitions(IOptionService options) {
            // DAC maps to 1, PWM to 2, and any other VoiceOutput value falls through to 3, so
            // exactly one AUDIO_MODE is yielded.
            switch (options.VoiceOutput) {
                case VoiceOutput.DAC:
                    yield return new NyasmDefinition() { Name = "AUDIO_MODE", Value = CodegenHelper.AsExpression(1), Comment = "DAC OUTPUT" };
                    break;
                case VoiceOutput.PWM:
                    yield return new NyasmDefinition() { Name = "AUDIO_MODE", Value = CodegenHelper.AsExpression(2), Comment = "PWM OUTPUT" };
                    break;
                default:
                    yield return new NyasmDefinition() { Name = "AUDIO_MODE", Value = CodegenHelper.AsExpression(3), Comment = "DAC+PWM OUTPUT" };
                    break;
            }
        }

        private static IEnumerable<INyasmDefinition> FdModeDefinitions(IOptionService options, IOutputStateService outputStates, QCodeProgramOld _prog) {
            {
                // hasFD becomes true if any output state has a field_drive_pwm path; the loop body
                // only sets the flag, so the loop acts like Any.
                bool hasFD = false;
                foreach (var state in outputStates.Items.Where(state => state.Paths.Any(t => t.Type == QCodeOutputStateValueType.field_drive_pwm)))
                {
                    hasFD = true;
                }

                if (!hasFD)
                {
                    // Runs only when no output state qualified: the walker checks every visited
                    // step and sets hasFD if a StepPortOutput has a field_drive_pwm path. The
                    // lambda captures hasFD, so the result is visible here once Accept returns.
                    var g = new StepWalker(o =>
                    {
                        if(o is StepPortOutput)
                        if ((o as StepPortOutput).Paths.Any(p=>p.Type== QCodeOutputStateValueType.field_drive_pwm))
                        {
                            hasFD = true;
                        }
                    });

                    // Accept drives the walker over the whole program, so this traversal is
                    // reached only when the output-state check found nothing.
                    _prog.Accept(g);
                }

                // When field drive is used, the FD option chooses FD_MODE 0 to 3 (sink or drive at
                // 1/2 or 3/4 level). An FD value matching none of the four yields no FD_MODE even
                // though field drive is in use.
                if (hasFD)
                    if (Fd.SINK_1_2.Equals(options.GetValue(OptionId.FD)))
                    {
                        yield return new NyasmDefinition() { Name = "FD_MODE", Value = CodegenHelper.AsExpression(0), Comment = "Flash with 1/2 level with sink output" };
                    }
                    else if (Fd.DRIVE_1_2.Equals(options.GetValue(OptionId.FD)))
                    {
                        yield return new NyasmDefinition() { Name = "FD_MODE", Value = CodegenHelper.AsExpression(1), Comment = "Flash with 1/2 level with drive output" };
                    }
                    else if (Fd.SINK_3_4.Equals(options.GetValue(OptionId.FD)))
                    {
                        yield return new NyasmDefinition() { Name = "FD_MODE", Value = CodegenHelper.AsExpression(2), Comment = "Flash with 3/4 level with sink output" };
                    }
                    else if (Fd.DRIVE_3_4.Equals(options.GetValue(OptionId.FD)))
                    {
                        yield return new NyasmDefinition() { Name = "FD_MODE", Value = CodegenHelper.AsExpression(3), Comment = "Flash with 3/4 level with drive output" };
                    }
            }
        }

        private static IEnumerable<INyasmDefinition> PowerOnTriggerDefinitions(IOptionService options) {
            // The symbol is emitted when the power-on trigger is off, and nothing is yielded when
            // it is on.
            if (!options.PowerOnTrigger) {
                yield return new NyasmDefinition() { Name = "PowerOn_Trigger_Disable_Function" };
            }
        }

        private static IEnumerable<INyasmDefinition> ActionPeriodDefinitions(IActionService service) {
            // Action_Period_Function is emitted only when the action service reports compression.
            if (service.Compression) {
                yield return new NyasmDefinition() { Name = "Action_Period_Function" };
            }
        }

        /// <summary>
        /// Ports PA through PH are checked independently, and each flagged port yields its own
        /// FD_Function set to 1 in port order, so any subset may appear.
        /// </summary>
        private static IEnumerable<INyasmDefinition> PortFdDefinitions(IProgramConfig config) {
            if (config.hasPAFD) {
                yield return new NyasmDefinition() { Name = "PA_FD_Function", Value = CodegenHelper.AsExpression(1) };
            }
            if (config.hasPBFD) {
                yield return new NyasmDefinition() { Name = "PB_FD_Function", Value = CodegenHelper.AsExpression(1) };
            }
            if (config.hasPCFD) {
                yield return new NyasmDefinition() { Name = "PC_FD_Function", Value = CodegenHelper.AsExpression(1) };
            }

            if (config.hasPDFD) {
                yield return new NyasmDefinition() { Name = "PD_FD_Function", Value = CodegenHelper.AsExpression(1) };
            }

            if (config.hasPEFD) {
                yield return new NyasmDefinition() { Name = "PE_FD_Function", Value = CodegenHelper.AsExpression(1) };
            }

            if (config.hasPFFD) {
                yield return new NyasmDefinition() { Name = "PF_FD_Function", Value = CodegenHelper.AsExpression(1) };
            }

            if (config.hasPGFD) {
                yield return new NyasmDefinition() { Name = "PG_FD_Function", Value = CodegenHelper.AsExpression(1) };
            }

            if (config.hasPHFD) {
                yield return new NyasmDefinition() { Name = "PH_FD_Function", Value = CodegenHelper.AsExpression(1) };
            }
        }
    }
}
