using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepSystemFunctionClearWDT : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
            // nop
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            if (InInterrupt)
            {
                ec.Add(Location, QCodeErrorId.CannotInsideInterrupt, "WDT_Clear");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("WDT_Clear"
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
