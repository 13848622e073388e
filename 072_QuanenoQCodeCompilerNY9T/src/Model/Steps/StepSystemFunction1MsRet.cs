/*
 * A system-function step with no information collection and no validation; its code generation
 * always emits the single command INT_1MS_RET.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    internal class StepSystemFunction1MsRet : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {

        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("INT_1MS_RET");
        }
    }
}
