using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;
using System.Collections.Generic;
using NY9TChipFamily = Quaneno.Core.ChipFamily;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepSystemFunctionStopFg : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
            var symtable = provider.GetService<IOptionService>();
            var config = provider.GetService<IProgramConfig>();
            config.Set(ConfigId.STOPD_FG);
            config.Set(ConfigId.STOPV);
            config.Set(ConfigId.STOPA);
            if (symtable.ChipFamily == NY9TChipFamily.NY8B061F)
                config.Set(ConfigId.STOP_FG);
            if (InSubroutine)
            {
                if (Subroutine.UsedInBg1)
                    config.Set(ConfigId.STOPD_BG1);
                if (Subroutine.UsedInBg2)
                    config.Set(ConfigId.STOPD_BG2);
            }
            if (IsBg1)
                config.Set(ConfigId.STOPD_BG1);
            else if (IsBg2)
                config.Set(ConfigId.STOPD_BG2);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            if (InInterrupt)
            {
                ec.Add(Location, QCodeErrorId.CannotInsideInterrupt, "StopFG");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("StopFG"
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
