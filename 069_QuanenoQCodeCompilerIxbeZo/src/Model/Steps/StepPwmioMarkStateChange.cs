/*
 * Switches to a PIO mark state named by the step's inherited Name. validate reports
 * UNDEFINED_PIOMARK when the service has no such mark. codegen fetches the mark and emits
 * M_QCI_PioMarkState with its id. collectInformation does nothing. codegen therefore depends on
 * validate having passed.
 */
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepPwmioMarkStateChange : Step
    {
        public StepPwmioMarkStateChange()
        {
        }

        public override void collectInformation(IServiceProvider serviceProvider)
        {
        }

        public override void validate(IServiceProvider provider)
        {
            var pioMarkService = provider.GetService<IPioMarkService>();
            var errors = provider.GetService<IErrorCollect>();

            if (!pioMarkService.Exists(this.Name))
            {
                // No name argument is passed with this error, unlike the input and output state
                // steps.
                errors.Add(Location, QCodeErrorId.UNDEFINED_PIOMARK);
            }
        }

        public override INyasmCode codegen(IServiceProvider serviceProvider)
        {
            var pioMarkService = serviceProvider.GetService<IPioMarkService>();
            
            IQCodeMarkState pioMark;
            // The TryGet result is ignored and pioMark is used directly, so this relies on
            // validate having confirmed the mark exists.
            pioMarkService.TryGet(Name, out pioMark);

            var pioExp = pioMark.Id.AsExpression();

            return new NyasmCommand("M_QCI_PioMarkState", pioExp);
        }

        #region Helper

        /// <summary>
        /// Forbids this step in the listed jump and call path types, like the other mark-state
        /// steps.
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
