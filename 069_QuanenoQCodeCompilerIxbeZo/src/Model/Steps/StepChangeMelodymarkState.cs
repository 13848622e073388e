/*
 * Switches to the melody mark state named by the step's inherited Name and emits
 * M_QCI_MidMarkState with that state's id. collectInformation and validate are empty, so no error
 * is reported for an unknown name. codegen relies on the service having a matching entry.
 */
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepChangeMelodymarkState : Step
    {
        public StepChangeMelodymarkState()
        {
        }

        public override void collectInformation(IServiceProvider serviceProvider)
        {
        }

        public override void validate(IServiceProvider provider)
        {
        }

        public override INyasmCode codegen(IServiceProvider serviceProvider)
        {
            IMelodyMarkStateService melodyMarkStateService = serviceProvider.GetService<IMelodyMarkStateService>();
            // The lookup key is the step's Name, as there is no separate state name property.
            INyasmExpression melodyMarkExp = melodyMarkStateService.Get(this.Name).Id.AsExpression();

            return new NyasmCommand("M_QCI_MidMarkState", melodyMarkExp);
        }

        #region Helper

        /// <summary>
        /// The same jump and call path types are forbidden as for the other state-change steps.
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
