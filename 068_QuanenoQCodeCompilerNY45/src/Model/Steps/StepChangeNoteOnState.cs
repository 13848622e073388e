/*
 * Compiles a statement that changes to a named note-on state. When the step sits inside an
 * interrupt, validation records an error labelled "noteon state". Otherwise, codegen fetches the
 * state by Name from the note-on state service and emits NoteOn_State with that state's Id as its
 * one operand.
 */
using Quaneno.QCode.Compiler.NY45.Model.States;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{

    internal class StepChangeNoteOnState : Step 
    {
        public StepChangeNoteOnState()
            : base()
        {
            this.Type = StepType.TYPE_NOTEON_STATE;
        }

        public override void collectInformation(IServiceProvider provider)
        {  
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            if (this.InInterrupt)
            {
                ec.Add(Location, QCodeErrorId.SemaErrStmtNotInInterrupt,"noteon state");
            }            
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The service lookup happens only here, so an unknown name surfaces at code
            // generation, not during validation.
            QCodeMarkState o= provider.GetService<INoteOnStateService>().GetNoteOnState(this.Name);
            List<INyasmExpression> list=new List<INyasmExpression>();
            // The Id is wrapped as a Nyasm expression so it can serve as the command's single
            // argument.
            list.Add(CodegenHelper.AsExpression(o.Id));
            return new NyasmCommand("NoteOn_State", list.ToArray());
        }
    }
}
