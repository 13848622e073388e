using System;
using System.Collections.Generic;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;


namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    /// <summary>
    ///     Compiler step for system function end
    /// </summary>
    class StepSystemFunctionEnd : StepSystemFunction, INY4plusStep
    {
        /// <summary>
        ///     Flag of If the step supports NY4+ program header
        /// </summary>
        public bool SupportsNY4plus => true;

        /// <summary>
        ///     Information collection
        /// </summary>
        /// <param name="provider">Service provider</param>
        public override void collectInformation(IServiceProvider provider)
        {
        }

        /// <summary>
        ///     Validation
        /// </summary>
        /// <param name="provider">Service provider</param>
        public override void validate(IServiceProvider provider)
        {
        }

        /// <summary>
        ///     Code generation
        /// </summary>
        /// <param name="provider">Service provider</param>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Ends whichever thread the step is placed in. FG is checked first, then BG1, then
            // BG2.
            if (IsFg == true)
                return new NyasmCommand("M_QCI_End", FirmwareApi.FG);
            if (IsBg1 == true)
                return new NyasmCommand("M_QCI_End", FirmwareApi.BG1);
            if (IsBg2 == true)
                return new NyasmCommand("M_QCI_End", FirmwareApi.BG2);

            // This is reached only when the step belongs to none of FG, BG1 or BG2.
            throw new ArgumentException("should not reach here");
        }

        /// <summary>
        /// Forbidden in paths
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths => new List<PathType>()
        {
            PathType.System,
            PathType.SFX1, PathType.SFX2, PathType.SFX3, PathType.SFX4, PathType.SFX5
        };
    }
}
