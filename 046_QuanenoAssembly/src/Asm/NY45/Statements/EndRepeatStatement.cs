/*
 * Closes a repeat...until block. After checking that the innermost state is a RepeatLoopState and
 * popping it, it either records itself in an enclosing macro body or gives its until expression to
 * the loop and expands it.
 */
using Quaneno.Assembly.Asm.NY45.States;
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.NY45.Statements
{
    class EndRepeatStatement : AbstractStatement
    {
        private readonly IExpression _expr;

        public EndRepeatStatement(ISrcLoc location, IExpression expr) : base(location)
        {
            _expr = expr;
        }

        public override void Process(StateStack stack, IAssemblingContext context)
        {
            if (!(stack.CurrentState is RepeatLoopState repeatState))
            {
                context.AddMessage(Location, MessageCode.E00072, "until", "repeat");
                OutputListing(context);
                return;
            }
            stack.PopState();
            if (stack.IsCurrentlyInMacroDefine)
            {
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
                OutputListing(context);
                return;
            }
            context.ListingWriter.LeaveMacroDefine();
            // EndExpr must be set before Expand, because RepeatLoopState evaluates it from the
            // second pass on; the body always runs at least once.
            repeatState.EndExpr = _expr;
            repeatState.Expand(context);
            OutputListing(context);
        }

        void OutputListing(IAssemblingContext context)
        {
            context.ListingWriter.Write(Location);
        }
    }
}
