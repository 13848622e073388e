using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepSystemFunctionStopBg1 : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfig>();
            config.Set(ConfigId.STOP_BG1);
            if (InSubroutine)
            {
                if (Subroutine.UsedInFg)
                    config.Set(ConfigId.STOPD_FG);
                if (Subroutine.UsedInBg1)
                    config.Set(ConfigId.STOPD_BG1);
                if (Subroutine.UsedInBg2)
                    config.Set(ConfigId.STOPD_BG2);
            }
            if (IsFg)
                config.Set(ConfigId.STOPD_FG);
            if (IsBg1)
                config.Set(ConfigId.STOPD_BG1);
            if (IsBg2)
                config.Set(ConfigId.STOPD_BG2);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            if (InInterrupt)
            {
                ec.Add(Location, QCodeErrorId.CannotInsideInterrupt, "StopBG1");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("StopBg1"
#if ENABLE_TEST
                , CodegenHelper.AsExpressionString(this)
#endif
               );
        }

        protected override IEnumerable<PathType> ForbiddenPaths => new PathType[]
        {
            PathType.TimeBase, PathType.TimeBaseV, PathType.TimeBaseA, PathType.TimeBaseD, PathType.TimeBaseFg
        };
    }
}
