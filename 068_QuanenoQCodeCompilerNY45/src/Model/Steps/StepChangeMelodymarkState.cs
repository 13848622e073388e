/*
 * Compiles a statement that selects a named melody mark state. It follows the same pattern as the
 * other mark state steps: an error is reported inside an interrupt, and codegen resolves the name
 * through the melody mark service into a single MelodyMark_State command carrying the mark's Id.
 */
using Quaneno.QCode.Compiler.NY45.Model.States;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    internal class StepChangeMelodymarkState : Step 
    {
        public StepChangeMelodymarkState()
            : base()
        {
            this.Type = StepType.TYPE_MELODYMARK_STATE;
        }

        /// <summary>
        /// Nothing is gathered here; the name is only resolved later, in codegen.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {  
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            if (this.InInterrupt)
            {
                ec.Add(Location, QCodeErrorId.SemaErrStmtNotInInterrupt,"melodymark state");
            }            
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The lookup is typed through the IQCodeMarkState interface, so only the Id it exposes
            // is used.
            IQCodeMarkState o= provider.GetService<IMelodyMarkService>().GetMelodyMark(this.Name);
            List<INyasmExpression> list=new List<INyasmExpression>();
            list.Add(CodegenHelper.AsExpression(o.Id));
            return new NyasmCommand("MelodyMark_State", list.ToArray());
        }
    }
}
