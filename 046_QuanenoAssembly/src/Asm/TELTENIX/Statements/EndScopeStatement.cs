/*
 * Closes a scope opened earlier. Inside a macro definition the statement is only recorded; when
 * the top state is a scope, that state is popped; otherwise E11101 is reported.
 */
using Quaneno.Assembly.Asm.TELTENIX.ProcessState;
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class EndScopeStatement : AbstractStatement
    {
        public EndScopeStatement(ISrcLoc location)
            : base(location)
        {
        }

        public override void Process(StateStack stack, IAssemblingContext context)
        {
            if (stack.IsCurrentlyInMacroDefine)
            {
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
            }
            else if (stack.CurrentState is ScopeState)
            {
                stack.PopState();
            }
            else
            {
                context.AddMessage(Location, MessageCode.E11101);
            }
            // This is reached from all three branches, so every end-scope line is listed.
            context.ListingWriter.Write(Location);
        }
    }
}
