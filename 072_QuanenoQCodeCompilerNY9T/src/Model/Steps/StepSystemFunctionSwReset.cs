/*
 * Performs a software reset by recording the SW_RESET program flag and emitting SW_RESET.
 * Validation is empty, so the only restriction is its path-type list.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepSystemFunctionSwReset: StepSystemFunction
    {
        public StepSystemFunctionSwReset()
        {
        }

        public override void collectInformation(IServiceProvider provider)
        {
            provider.GetService<IProgramConfig>().Set(ConfigId.SW_RESET);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            //Do nothing
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("SW_RESET");
        }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            // Only AFTER_RELEASE and BEFORE_PRESS are forbidden, fewer than the five listed by the
            // other steps, so HOLD, RELEASE and BEFORE_RELEASE remain allowed.
            get { return new[] { PathType.AFTER_RELEASE, PathType.BEFORE_PRESS }; }
        }
    }
}
