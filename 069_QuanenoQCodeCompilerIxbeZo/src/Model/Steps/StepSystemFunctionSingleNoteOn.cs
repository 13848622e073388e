/*
 * Compiles the single note-on step into an M_QCI_KeyNoteOn command with no operands. It shares
 * OKON with the note-off and single-play steps: collectInformation sets the flag and emits nothing
 * else. validate reports E503 naming PlayM when the composite PLAYM flag has not been set by any
 * step. The step is rejected in the same interrupt and during-effect paths as the other melody
 * commands.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.CodeGen;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionSingleNoteOn : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
            var programConfig = provider.GetService<IProgramConfigService>();
            // Recorded whether or not validation later succeeds, because this phase has no
            // conditions.
            programConfig.Set(ConfigId.OKON);
        }

        public override void validate(IServiceProvider provider)
        {
            var err = provider.GetService<IErrorCollect>();
            var programConfig = provider.GetService<IProgramConfigService>();
            // Passes only when some PlayM-related flag is present. Otherwise one E503 is added at
            // this step's Location.
            if (programConfig.IsAnySet(CompositeConfigId.PLAYM) == false)
            {
                err.Add(Location, QCodeErrorId.E503_MdfnMultipleExcecutionsError, "PlayM");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_KeyNoteOn");
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                // Four interrupt paths and five during-effect paths, in the same order as the
                // other melody steps.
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
