/*
 * Builds the command that switches to a named action-mark state. The only check is that the step
 * is not inside an interrupt. codegen looks up the state's numeric Id by Name and passes it to
 * M_QCI_VioMarkState.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;


namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    internal class StepChangeActionmarkState : Step
    {
        public StepChangeActionmarkState () {
        }
        public override void collectInformation (System.IServiceProvider serviceProvider)
        {
        }
        public override void validate (IErrorCollect ec, System.IServiceProvider serviceProvider)
        {
            // InInterrupt comes from the base Step; the text argument names the action in the
            // error message.
            if(InInterrupt){
                ec.Add (Location, QCodeErrorId.ER_INVALID_ACTION_IN_INTERRUPT,"Actionmark state");
            }
        }
        public override INyasmCode codegen (IServiceProvider serviceProvider)
        {
            // Get's result is used at once, so the name has to resolve by the time code is
            // generated.
            var amInfo = serviceProvider.GetService<IActionMarkStateService>().Get (Name);
            return new NyasmCommand ("M_QCI_VioMarkState",
                                     CodegenHelper.AsExpression (amInfo.Id));
        }
    }
}
