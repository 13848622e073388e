/*
 * Switches to the note-on state named by the step's inherited Name and emits M_QCI_MidNoteState
 * with that state's id. collectInformation does nothing. validate fetches the error collector but
 * adds nothing. An unknown name is therefore not reported, and codegen relies on the service
 * having an entry for it.
 */
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepChangeNoteOnState : Step
    {
        public StepChangeNoteOnState()
        {
        }

        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IServiceProvider provider)
        {
            // The collector is fetched but never used, so this step never reports a validation
            // error.
            var errors = provider.GetService<IErrorCollect>();
        }

        public override INyasmCode codegen(IServiceProvider serviceProvider)
        {
            // 1. thắp notestate
            INoteOnStateService noteStateService = serviceProvider.GetService<INoteOnStateService>();
            // The lookup key is the inherited Name; only the resulting Id reaches the command.
            INyasmExpression noteStateExp = noteStateService.Get(this.Name).Id.AsExpression();

            return new NyasmCommand("M_QCI_MidNoteState", noteStateExp);
        }

        #region Helper

        /// <summary>
        /// Forbids this step in the listed jump and call path types.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new List<PathType>() {
                    PathType.JMP_OUTSIDE,
                    PathType.JMP_TO,
                    PathType.JMP_BACKWARD,
                    PathType.JMP_FORWARD,
                    PathType.CALL_NON_EMBED,
                    PathType.CALL_FORWARD,
                    PathType.CALL_BACKWARD,
                    PathType.CALL_TO,
                    PathType.CALL_OUTSIDE,
                };
            }
        }

        #endregion
    }
}
