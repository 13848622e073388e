/*
 * Compiles a tempo-down step into M_QCI_TempoDn with the constant operand 255. collectInformation
 * sets MIDI_TEMPO. validate checks the FG, BG1 and BG2 PlayM flags one by one and reports E503
 * naming PlayM only when all three are absent. The step is rejected in the same nine paths as the
 * other melody commands.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionTempoDec : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
            var programConfig = provider.GetService<IProgramConfigService>();
            programConfig.Set(ConfigId.MIDI_TEMPO);
        }

        public override void validate(IServiceProvider provider)
        {
            var err = provider.GetService<IErrorCollect>();
            var programConfig = provider.GetService<IProgramConfigService>();
            // Tests the three individual flags rather than the composite PLAYM id that TempoInc
            // uses. The error is added only when all three IsAnySet calls return false.
            if (!programConfig.IsAnySet(ConfigId.FG_PLAYM) && !programConfig.IsAnySet(ConfigId.BG1_PLAYM)
                && !programConfig.IsAnySet(ConfigId.BG2_PLAYM))
            {
                err.Add(Location, QCodeErrorId.E503_MdfnMultipleExcecutionsError, "PlayM");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // 255 is emitted as a fixed argument, and this step has no operand of its own.
            return new NyasmCommand("M_QCI_TempoDn", 255.AsExpression());
        }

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
