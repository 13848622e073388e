/*
 * Shared base for the delay steps. collectInformation sets the delay and STOPD flags for each
 * thread the step runs in, and validate adds nothing. Subclasses are barred from CFG, Fxx, Axx,
 * Dxx, PL and MAC paths unless they override the list.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    using Quaneno.QCode.Compiler.VALRATRA.Services;
    using System.Collections.Generic;
    using System;

    internal abstract class StepSystemFunctionDelayBase : StepSystemFunction
    {
        public StepSystemFunctionDelayBase()
        {
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var pc = provider.GetService<IProgramConfig>();

            // The three tests are independent, so a step seen in several threads sets flags for
            // each one. Each delay flag is set together with its matching STOPD flag.
            if (IsBg1)
            {
                pc.Set(ConfigId.BG1_DELAY);
                pc.Set(ConfigId.STOPD_BG1);
            }

            if (IsBg2)
            {
                pc.Set(ConfigId.BG2_DELAY);
                pc.Set(ConfigId.STOPD_BG2);
            }

            if (IsFg)
            {
                pc.Set(ConfigId.FG_DELAY);
                pc.Set(ConfigId.STOPD_FG);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new[] { PathType.CFG, PathType.Fxx, PathType.Axx, PathType.Dxx, PathType.PL, PathType.MAC };
            }
        }
    }
}
