/*
 * Compiles a StopBg statement. collectInformation sets STOP_BG plus exactly one STOPD_ flag for
 * the path that holds the step: BG1, BG2, or FG otherwise. codegen emits M_QCI_Stop with FBG and
 * the literal 4. Nothing is validated.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    internal class StepSystemFunctionStopBg : StepSystemFunction
    {
        public StepSystemFunctionStopBg() : base() {}

        public override void collectInformation(System.IServiceProvider provider)
        {
            var configSrv = provider.GetService<Services.IProgramConfigService>();
            configSrv.Set(ConfigId.STOP_BG);
            // IsBg1 is tested before IsBg2. A step in neither path, the foreground included, falls
            // through to STOPD_FG.
            if (IsBg1)
            {
                configSrv.Set(ConfigId.STOPD_BG1);
            }
            else if (IsBg2)
            {
                configSrv.Set(ConfigId.STOPD_BG2);
            }
            else
            {
                configSrv.Set(ConfigId.STOPD_FG);
            }
        }

        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {}

        public override INyasmCode codegen(System.IServiceProvider provider)
        {
            // The literal 4 is what separates this from the other stop commands.
            return new NyasmCommand("M_QCI_Stop",
                FBG,
                CodegenHelper.AsExpression(4));
        }

        /// <summary>
        /// Interrupt path types in which StopBg is forbidden.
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
