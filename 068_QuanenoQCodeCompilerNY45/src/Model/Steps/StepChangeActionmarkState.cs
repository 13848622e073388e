/*
 * Compiles a statement that switches to a named action mark state. Validation rejects the
 * statement inside an interrupt. Code generation looks the name up in the action mark service and
 * emits one Action_Mark_State command whose only argument is the state's Id.
 */
using Quaneno.QCode.Compiler.NY45.Model.States;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    internal class StepChangeActionmarkState : Step 
    {
        public StepChangeActionmarkState()
            : base()
        {
            this.Type = StepType.TYPE_ACTIONMARK_STATE;
        }

        public override void collectInformation(IServiceProvider provider)
        {  
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // Outside an interrupt, no error is added and the step passes validation.
            if (this.InInterrupt)
            {
                ec.Add(Location, QCodeErrorId.SemaErrStmtNotInInterrupt,"Actionmark state");
            }            
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The name must be known to the service by codegen time, because a null result would
            // make o.Id throw.
            QCodeActionMarkState o= provider.GetService<IActionMarkService>().GetState(this.Name);
            List<INyasmExpression> list=new List<INyasmExpression>();
            list.Add(CodegenHelper.AsExpression(o.Id));
            return new NyasmCommand("Action_Mark_State", list.ToArray());
        }
    }
}
