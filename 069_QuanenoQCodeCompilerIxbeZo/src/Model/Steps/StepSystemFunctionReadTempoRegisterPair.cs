/*
 * Compiles a step that reads the MIDI tempo into a high and a low register operand.
 * collectInformation registers both operands and sets MIDI_TEMPO. validate requires both operands
 * to be Decimal and requires that an FG, BG1 or BG2 PlayM flag has been set. codegen emits
 * M_QCI_TempoRead with the two register names, high first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionReadTempoRegisterPair : StepSystemFunction
    {
        /// <summary>
        /// codegen reads RegisterValue from both opH and opL, so both must be assigned before the
        /// step is compiled.
        /// </summary>
        private Operand opH;
        private Operand opL;

        public StepSystemFunctionReadTempoRegisterPair()
        {
        }

        public Operand OpH
        {
            get
            {
                return opH;
            }
            set
            {
                opH = value;
            }
        }

        public Operand OpL
        {
            get
            {
                return opL;
            }
            set
            {
                opL = value;
            }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var programConfig = provider.GetService<IProgramConfigService>();
            var operService = provider.GetService<IOperandService>();
            operService.FindOperand(opH);
            operService.FindOperand(opL);
            programConfig.Set(ConfigId.MIDI_TEMPO);
        }

        public override void validate(IServiceProvider provider)
        {
            var err = provider.GetService<IErrorCollect>();
            var programConfig = provider.GetService<IProgramConfigService>();
            // opH and OpL read the two backing fields, and each must pass the Decimal type rule.
            ParameterRules.Apply(
                ParameterRules.OfType(SymbolType.Decimal),
                opH, OpL)
                .PopulateTo(err);
            // This check depends on the PlayM flags that PlayM steps record during
            // collectInformation. When none of the three is set, E503 is reported with PlayM as
            // its argument.
            if (!programConfig.IsAnySet(ConfigId.FG_PLAYM) && !programConfig.IsAnySet(ConfigId.BG1_PLAYM)
                && !programConfig.IsAnySet(ConfigId.BG2_PLAYM))
            {
                err.Add(Location, QCodeErrorId.E503_MdfnMultipleExcecutionsError, "PlayM");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var registerService = provider.GetService<IRegisterService>();
            var opH1 = registerService.GetRegisterByName(opH.RegisterValue);
            var opL1 = registerService.GetRegisterByName(opL.RegisterValue);
            // The register names go out in high-then-low order.
            return new NyasmCommand("M_QCI_TempoRead",
                opH.RegisterValue.AsExpression(),
                opL.RegisterValue.AsExpression());
        }

        /// <summary>
        /// Lists the same nine forbidden paths as the PlayM steps.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] {
                    PathType.CommandExecutionInTimerInterrupt,
                    PathType.CommandExecutionInPortInterrupt,
                    PathType.CommandExecutionInRtcInterrupt,
                    PathType.CommandExecutionInSoundInterrupt,
                    PathType.CommandExecutionDuringVSync,
                    PathType.CommandExecutionDuringFade,
                    PathType.CommandExecutionDuringMovement,
                    PathType.CommandExecutionDuringRotation,
                    PathType.CommandExecutionDuringScale,
                };
            }
        }
    }
}
