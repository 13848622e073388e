/*
 * Closes a for block. It checks that the innermost state is a ForLoopState and reports E00072 with
 * endfor/for if not. It then pops the state and either records itself into an enclosing macro body
 * being defined or expands the loop at once.
 */
using Quaneno.Assembly.Asm.NY45.States;
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.NY45.Statements
{
    class EndForloopStatement : AbstractStatement
    {
        public EndForloopStatement(ISrcLoc location) : base(location)
        {
        }

        public override void Process(StateStack stack, IAssemblingContext context)
        {
            if (!(stack.CurrentState is ForLoopState forState))
            {
                context.AddMessage(Location, MessageCode.E00072, "endfor", "for");
                OutputListing(context);
                return;
            }
            // Popping first means the check below sees the state that contained the loop, so a for
            // nested in a macro definition is stored instead of expanded.
            stack.PopState();
            if (stack.IsCurrentlyInMacroDefine)
            {
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
                OutputListing(context);
                return;
            }
            context.ListingWriter.LeaveMacroDefine();
            forState.Expand(context);
            OutputListing(context);
        }

        void OutputListing(IAssemblingContext context)
        {
            context.ListingWriter.Write(Location);
        }
    }
}
