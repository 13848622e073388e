/*
 * Handles a banksel directive. Inside a macro definition it is listed and stored. Otherwise, when
 * the state stack allows processing, it asks the instruction processor to emit the bank selection
 * and lists the result at the pc read beforehand.
 */
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.NY45.Statements
{
    class NY45BankselStatement : AbstractStatement
    {
        private readonly IExpression _expr;

        public NY45BankselStatement(ISrcLoc location, IExpression expr) : base(location)
        {
            _expr = expr;
        }

        public override void Process(StateStack stack, IAssemblingContext context)
        {
            if (stack.IsCurrentlyInMacroDefine)
            {
                context.ListingWriter.Write(Location);
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
                return;
            }
            if (!stack.CanProcessStatement) return;
            var pc = context.GetCurrentPc();
            var listing = context.InstructionProcessor.AddBanksel(Location, _expr);
            // A null listing means nothing was emitted, so no line is written.
            if (listing == null) return;
            context.ListingWriter.Write(pc, Location, listing);
        }
    }
}
