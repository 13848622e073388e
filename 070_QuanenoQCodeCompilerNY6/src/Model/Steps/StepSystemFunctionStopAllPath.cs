/*
 * Compiles a StopAllPath statement. collectInformation sets ConfigId.STOP, and codegen emits
 * M_QCI_Stop with the FBG expression inherited from StepSystemFunction and the literal 3. The
 * M_QCI_Stop steps in this group differ in that literal (0 to 4) and in the config flags they set.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    internal class StepSystemFunctionStopAllPath : StepSystemFunction
    {
        public StepSystemFunctionStopAllPath() : base() {}

        public override void collectInformation(System.IServiceProvider provider)
        {
            var configSrv = provider.GetService<Services.IProgramConfigService>();
            configSrv.Set(ConfigId.STOP);
        }

        /// <summary>
        /// There are no operands, so nothing is validated.
        /// </summary>
        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {}

        public override INyasmCode codegen(System.IServiceProvider provider)
        {
            // Second argument 3, compared with 0 for StopFg, 1 for StopBg1, 2 for StopBg2 and 4
            // for StopBg.
            return new NyasmCommand("M_QCI_Stop",
                FBG,
                CodegenHelper.AsExpression(3));
        }

        /// <summary>
        /// Interrupt path types in which StopAllPath is forbidden.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get 
            {
                return new[] { 
                    PathType.Intr_T1SSR,
                    PathType.Intr_T1SSF,
                    PathType.Intr_T2SSR,
                    PathType.Intr_T2SSF,
                    PathType.Intr_IO0,
                    PathType.Intr_IO1,
                    PathType.Intr_ADL,
                    PathType.Intr_ADH
                };
            }
        }
    }
}
