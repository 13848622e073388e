/*
 * Switches to a wave mark state. codegen finds the mark whose name equals the step's Name,
 * ignoring case, and emits M_QCI_WaveMarkState with its id. collectInformation and validate are
 * empty, so the name is checked only by the lookup in codegen. The step is marked as supported on
 * NY4plus.
 */
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepChangeWavemarkState : Step, INY4plusStep
    {
        public StepChangeWavemarkState()
        {
        }

        public bool SupportsNY4plus
        {
            get
            {
                return true;
            }
        }

        public override void collectInformation(IServiceProvider serviceProvider)
        {
        }

        public override void validate(IServiceProvider provider)
        {
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var wavStateService = provider.GetService<IWavMarkService>();
            // The case-insensitive match means that names differing only in letter case pick the
            // first such mark. LINQ First throws InvalidOperationException when no mark matches,
            // and since validate checks nothing, a missing mark surfaces here.
            var wavMark = wavStateService.Items.First((o) => String.Compare(o.Name, Name, true) == 0);

            // Only the mark's Id goes into the command.
            var id = wavMark.Id.AsExpression();

            return new NyasmCommand("M_QCI_WaveMarkState", id);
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
