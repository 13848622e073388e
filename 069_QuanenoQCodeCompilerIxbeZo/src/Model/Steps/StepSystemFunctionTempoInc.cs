/*
 * Compiles a tempo-up step into M_QCI_TempoUp with the constant operand 255. collectInformation
 * sets MIDI_TEMPO. validate reports E503 naming PlayM when the composite PLAYM flag is absent. The
 * ForbiddenInPaths list matches that of the other melody steps.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionTempoInc : StepSystemFunction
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
			// Uses CompositeConfigId.PLAYM in a single call, where TempoDec tests the FG, BG1 and
			// BG2 flags separately.
			if (programConfig.IsAnySet(CompositeConfigId.PLAYM) == false)
			{
				err.Add(Location, QCodeErrorId.E503_MdfnMultipleExcecutionsError, "PlayM");
			}
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Emits the same fixed 255 argument as the tempo-down step.
            return new NyasmCommand("M_QCI_TempoUp", 255.AsExpression());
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
