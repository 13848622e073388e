/*
 * Compiles the single note-off step into an M_QCI_KeyNoteOff command with no arguments.
 * collectInformation sets OKON, the same flag the note-on and single-play steps set. validate
 * reports E503 naming PlayM when the composite PLAYM flag is absent from the program
 * configuration. Like the other melody steps, it is rejected in four interrupt paths and five
 * during-effect paths.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionSingleNoteOff : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
            var programConfig = provider.GetService<IProgramConfigService>();
            // Set unconditionally, even when validate later reports an error for this step.
            programConfig.Set(ConfigId.OKON);
        }

        public override void validate(IServiceProvider provider)
        {
            var err = provider.GetService<IErrorCollect>();
            var programConfig = provider.GetService<IProgramConfigService>();
            // Relies on flags that PlayM steps record during collectInformation, so a note-off in
            // a program with no PlayM flag is rejected.
            if (programConfig.IsAnySet(CompositeConfigId.PLAYM) == false)
            {
                err.Add(Location, QCodeErrorId.E503_MdfnMultipleExcecutionsError, "PlayM");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_KeyNoteOff");
        }

        /// <summary>
        /// Builds a fresh array on each read, matching the lists in the PlayM steps.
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
