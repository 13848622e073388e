using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;


namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    /// <summary>
    ///     Compiler step for system function resume_up
    /// </summary>
    class StepSystemFunctionResumeUp : StepSystemFunction
    {
        /// <summary>
        ///     Code generation
        /// </summary>
        /// <param name="provider">Service provider</param>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The fixed argument 5 matches the value PauseDown passes, so both commands receive
            // the same operand.
            return new NyasmCommand("M_QCI_ResumeV", CodegenHelper.AsExpression(5));
        }

        /// <summary>
        /// Forbidden in paths
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths => new List<PathType>()
        {
            PathType.FG, PathType.BG1, PathType.BG2, PathType.System,
            PathType.SFX1, PathType.SFX2, PathType.SFX3, PathType.SFX4, PathType.SFX5
        };

        /// <summary>
        ///     Information collection
        /// </summary>
        /// <param name="provider">Service provider</param>
        public override void collectInformation(IServiceProvider provider)
        {
            var configSrv = provider.GetService<IProgramConfigService>();
            // Records that the program uses the resume-up function.
            configSrv.Set(ConfigId.RESUME_UP);
        }

        /// <summary>
        ///     Validation
        /// </summary>
        /// <param name="provider">Service provider</param>
        public override void validate(IServiceProvider provider)
        {
        }
    }
}
