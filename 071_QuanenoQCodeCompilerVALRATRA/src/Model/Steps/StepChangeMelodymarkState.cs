/*
 * Defines two steps that switch a state chosen by the step's Name. One emits M_QCI_MidMarkState
 * with the melody-mark id, and the other emits M_QCI_MidNoteState with the note-on state id; both
 * ids come from the element-id service. Neither step gathers information, and each reports
 * NOTUSE_IN_INTERRUPT when it is placed inside an interrupt.
 */
using System;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    internal class StepChangeMelodymarkState : Step
    {

        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            if (this.InInterrupt)
            {
                ec.Add(this.Location, QCodeErrorId.NOTUSE_IN_INTERRUPT, new object[] {"melodymark state" });
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            IElementIdService elementIdService = provider.GetService<IElementIdService>();

            // Unlike the input and output state steps, the id is looked up by the inherited Name
            // rather than by a separate state-name property, and validate does not check that the
            // name exists.
            int id = elementIdService.GetMelodyMarkId(this.Name);
            return new NyasmCommand("M_QCI_MidMarkState", new NyasmNumberExpression(id, 16, 4));
        }
    }

    internal class StepChangeNoteOnState : Step
    {
        public StepChangeNoteOnState()
        {
        }

        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            if (this.InInterrupt)
            {
                ec.Add(this.Location, QCodeErrorId.NOTUSE_IN_INTERRUPT, new object[] { "noteon state" });
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            IElementIdService elementIdService = provider.GetService<IElementIdService>();

            int id = elementIdService.GetNoteOnStateId(Name);
            return new NyasmCommand("M_QCI_MidNoteState", new NyasmNumberExpression(id, 16, 4));
        }
    }
}
