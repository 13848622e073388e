/*
 * Builds the command that switches to a named note-on state. validate only rejects the step inside
 * an interrupt. codegen looks up the state's Id through the note-on state service and passes it to
 * M_QCI_MidNoteState.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;


namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    internal class StepChangeNoteOnState : Step
    {
        public StepChangeNoteOnState () {
        }
        public override void collectInformation (System.IServiceProvider serviceProvider)
        {
        }
        public override void validate (IErrorCollect ec, System.IServiceProvider serviceProvider)
        {
            // No existence check is made for Name here. Only where the step sits is tested.
            if(InInterrupt){
                ec.Add (Location, QCodeErrorId.ER_INVALID_ACTION_IN_INTERRUPT,"noteon state");
            }
        }
        public override INyasmCode codegen (IServiceProvider serviceProvider)
        {
            var nnInfo = serviceProvider.GetService<INoteOnStateService>();
            // The lookup runs during code generation, so the name has to resolve by then.
            return new NyasmCommand ("M_QCI_MidNoteState",
                                     CodegenHelper.AsExpression (nnInfo.Get (Name).Id));
        }
    }
}
