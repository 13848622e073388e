/*
 * Shared base for the delay steps. It refuses every path type. During information collection it
 * sets the delay flag and the stop flag for each thread the step can run in, whether directly or
 * through an enclosing subroutine. Derived steps supply codegen and their own checks.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.NY9T.Validators;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    internal abstract class StepSystemFunctionDelayBase : StepSystemFunction
    {
        protected override IEnumerable<PathType> ForbiddenPaths =>
            new PathType[] { PathType.False, PathType.True, PathType.Macro, PathType.CoTrue, PathType.CoFalse };

        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfig programConfig = provider.GetService<IProgramConfig>();
            // A subroutine may be used from several threads, so each thread using it gets both
            // flags. This comes in addition to the flags for the step's own thread below.
            if (InSubroutine)
            {
                if (Subroutine.UsedInFg) { programConfig.Set(ConfigId.FG_DELAY); programConfig.Set(ConfigId.STOPD_FG); }
                if (Subroutine.UsedInBg1) { programConfig.Set(ConfigId.BG1_DELAY); programConfig.Set(ConfigId.STOPD_BG1); }
                if (Subroutine.UsedInBg2) { programConfig.Set(ConfigId.BG2_DELAY); programConfig.Set(ConfigId.STOPD_BG2); }
            }
            if (IsFg) { programConfig.Set(ConfigId.FG_DELAY); programConfig.Set(ConfigId.STOPD_FG); }
            if (IsBg1) { programConfig.Set(ConfigId.BG1_DELAY); programConfig.Set(ConfigId.STOPD_BG1); }
            if (IsBg2) { programConfig.Set(ConfigId.BG2_DELAY); programConfig.Set(ConfigId.STOPD_BG2); }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
        }

        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);
        }
    }
}
