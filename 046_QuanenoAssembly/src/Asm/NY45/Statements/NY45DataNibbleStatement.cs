/*
 * Emits nibble data. Inside a macro definition the statement is stored. Otherwise, if processing
 * is enabled, the expressions go to the instruction processor's AddNibble and the returned listing
 * is written at the pc captured beforehand.
 */
using System.Collections.Generic;
using Quaneno.Assembly.Asm.NY45.Instructions;
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.NY45.Statements
{
    class NY45DataNibbleStatement : AbstractStatement
    {
        private readonly IList<IExpression> _expressions;

        public NY45DataNibbleStatement(ISrcLoc location, IList<IExpression> expressions) : base(location)
        {
            _expressions = expressions;
        }

        public override void Process(StateStack stack, IAssemblingContext context)
        {
            if (stack.IsCurrentlyInMacroDefine)
            {
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
                return;
            }
            if (!stack.CanProcessStatement) return;
            var pc = context.GetCurrentPc();
            // The cast requires the context's instruction processor to be an
            // INY45InstructionProcessor; a null listing means nothing is written.
            var listing = ((INY45InstructionProcessor)context.InstructionProcessor).AddNibble(Location, _expressions);
            if (listing == null) return;
            context.ListingWriter.Write(pc, Location, listing);
        }

    }
}
