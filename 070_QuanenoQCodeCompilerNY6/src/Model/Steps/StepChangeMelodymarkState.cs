/*
 * Builds the command that switches to a named melody-mark state. validate only rejects the step
 * inside an interrupt. codegen resolves Name through the melody-mark service and emits
 * M_QCI_MidMarkState with the state's Id.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;


namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    internal class StepChangeMelodymarkState : Step
    {
        public StepChangeMelodymarkState () {
        }
        public override void collectInformation (System.IServiceProvider serviceProvider)
        {
        }
        public override void validate (IErrorCollect ec, System.IServiceProvider serviceProvider)
        {
            // This is the only check made here. Whether the name exists is not tested in this
            // method.
            if(InInterrupt){
                ec.Add (Location, QCodeErrorId.ER_INVALID_ACTION_IN_INTERRUPT,"melodymark state");
            }
        }
        public override INyasmCode codegen (IServiceProvider serviceProvider)
        {
            var mmInfo = serviceProvider.GetService<IMelodyMarkStateService>();
            // Get(Name) runs during code generation, so a name that does not resolve fails at this
            // point.
            return new NyasmCommand ("M_QCI_MidMarkState",
                                     CodegenHelper.AsExpression (mmInfo.Get (Name).Id));
        }
    }
}
