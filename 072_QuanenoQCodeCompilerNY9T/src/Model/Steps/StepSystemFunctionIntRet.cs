using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepSystemFunctionIntRet : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
            // nop
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // nop;
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("INT_RET"
#if ENABLE_TEST
                , CodegenHelper.AsExpressionString(this)
#endif
               );
        }
    }
}
