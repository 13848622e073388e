/*
 * Ends the current flow by emitting an XJMPMAIN jump to @@MAIN. It reports an error when placed
 * inside an interrupt and forbids the same five path types as the key steps.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepSystemFunctionEnd: StepSystemFunction
    {
        public StepSystemFunctionEnd()
        {
        }

        public override void collectInformation(IServiceProvider provider)
        {
            //Do nothing
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            if(InInterrupt)
                ec.Add(Location, QCodeErrorId.UNSUPPORTED_IN_PATH, "End");
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The target is the literal @@MAIN rather than a name built with
            // RenderFormat.LABEL_PREFIX, as user labels are.
            return new NyasmCommand(AsmCommand.XJMPMAIN, CodegenHelper.AsExpression("@@MAIN"));
        }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get { return new[] { PathType.AFTER_RELEASE, PathType.BEFORE_PRESS, PathType.BEFORE_RELEASE, PathType.HOLD, PathType.RELEASE }; }
        }
    }
}
