/*
 * Compiles the single-play step into an M_QCI_KeyNotePlay command with no arguments.
 * collectInformation sets the OKON flag it shares with the note-on and note-off steps. validate
 * adds E503 naming PlayM when the composite PLAYM flag is missing. The ForbiddenInPaths list keeps
 * the command out of four interrupt paths and five during-effect paths.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionSinglePlay : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
            var programConfig = provider.GetService<IProgramConfigService>();
            // Recorded unconditionally in the shared program configuration.
            programConfig.Set(ConfigId.OKON);
        }

        public override void validate(IServiceProvider provider)
        {
            var err = provider.GetService<IErrorCollect>();
            var programConfig = provider.GetService<IProgramConfigService>();
            // Depends on the PlayM flags gathered during collectInformation. Without one, the step
            // gets a single E503 error.
            if (programConfig.IsAnySet(CompositeConfigId.PLAYM) == false)
            {
                err.Add(Location, QCodeErrorId.E503_MdfnMultipleExcecutionsError, "PlayM");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_KeyNotePlay");
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                // A new array on each read, holding the same nine paths as the other melody steps.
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
