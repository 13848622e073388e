/*
 * Emits the operand-less INT_4MS_RET command; collection and validation are both empty, so this
 * step never records configuration or reports errors.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    /// <summary>
    /// 4 milliseconds return
    /// </summary>
    class StepSystemFunction4MsRet: StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
           //do nothing 
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            //do nothing
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // No ForbiddenPaths override or InInterrupt check is declared here.
            return new NyasmCommand("INT_4MS_RET");
        }
    }
}
