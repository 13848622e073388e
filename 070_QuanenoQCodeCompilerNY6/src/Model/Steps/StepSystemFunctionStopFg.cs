/*
 * Compiles a StopFg statement. collectInformation sets STOP_FG, and codegen emits M_QCI_Stop with
 * FBG and the literal 0. Unlike the background stops, STOPD_FG is set regardless of path, and a
 * step inside BG1 or BG2 also sets that path's STOPD_ flag.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    internal class StepSystemFunctionStopFg : StepSystemFunction
    {
        public StepSystemFunctionStopFg() : base() {}

        public override void collectInformation(System.IServiceProvider provider)
        {
            var configSrv = provider.GetService<Services.IProgramConfigService>();
            configSrv.Set(ConfigId.STOP_FG);
            // Set before the path test, so a step in BG1 ends up with both STOPD_FG and STOPD_BG1.
            configSrv.Set(ConfigId.STOPD_FG);
            // A foreground step matches neither branch and keeps only the two flags above.
            if (IsBg1)
            {
                configSrv.Set(ConfigId.STOPD_BG1);
            }
            else if (IsBg2)
            {
                configSrv.Set(ConfigId.STOPD_BG2);
            }
        }

        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {}

        public override INyasmCode codegen(System.IServiceProvider provider)
        {
            // The literal 0 identifies the foreground variant of M_QCI_Stop.
            return new NyasmCommand("M_QCI_Stop",
                FBG,
                CodegenHelper.AsExpression(0));
        }

        /// <summary>
        /// Interrupt path types in which StopFg is forbidden.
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
