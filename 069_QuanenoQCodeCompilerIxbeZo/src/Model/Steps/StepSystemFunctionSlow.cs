using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    /// <summary>
    ///     Compiler step for system function low speeding
    /// </summary>
    class StepSystemFunctionSlow : StepSystemFunction
    {
        /// <summary>
        ///     Information collection
        /// </summary>
        /// <param name="provider">Service provider</param>
        public override void collectInformation(IServiceProvider provider)
        {
            var configSrv = provider.GetService<IProgramConfigService>();
            configSrv.Set(ConfigId.SLOW);
        }

        /// <summary>
        ///     Validation
        /// </summary>
        /// <param name="provider">Service provider</param>
        public override void validate(IServiceProvider provider)
        {
            IErrorCollect msg = provider.GetService<IErrorCollect>();
            var optionSrv = provider.GetService<IOptionService>();

            // slowcmd only supports NYLexis-QDC221XT
            if (optionSrv.Body.Family != ChipFamily.QDC221XT)
            {
                msg.Add(Location, QCodeErrorId.CS0501);
            }
        }

        /// <summary>
        ///     Code generation
        /// </summary>
        /// <param name="provider">Service provider</param>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Takes no operands. Only the QDC221XT family passes validate, but codegen itself does
            // not check the family.
            return new NyasmCommand("M_QCI_Slow");
        }

        /// <summary>
        /// Forbidden in paths
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths => new List<PathType>()
        {
            PathType.FG, PathType.BG1, PathType.BG2, PathType.System,
            PathType.SFX1, PathType.SFX2, PathType.SFX3, PathType.SFX4, PathType.SFX5
        };
    }
}
