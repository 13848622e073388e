/*
 * Closes a while block. It reports E00072 if the innermost state is not a WhileLoopState.
 * Otherwise it pops the state and either records itself into an enclosing macro body or expands
 * the loop, which evaluates its condition again before every pass.
 */
using Quaneno.Assembly.Asm.NY45.States;
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.NY45.Statements
{
    class EndWhileStatement : AbstractStatement
    {
        private const string CommandString = "endw";

        public EndWhileStatement(ISrcLoc location) : base(location)
        {
        }

        public override void Process(StateStack stack, IAssemblingContext context)
        {
            if (!(stack.CurrentState is WhileLoopState whileState))
            {
                context.AddMessage(Location, MessageCode.E00072, CommandString, "while");
                context.ListingWriter.Write(Location);
                return;
            }
            // Popping first lets nested loops inside a macro definition be stored rather than run.
            stack.PopState();
            if (stack.IsCurrentlyInMacroDefine)
            {
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
                context.ListingWriter.Write(Location);
                return;
            }
            context.ListingWriter.LeaveMacroDefine();
            whileState.Expand(context);
            context.ListingWriter.Write(Location);
        }
    }
}
