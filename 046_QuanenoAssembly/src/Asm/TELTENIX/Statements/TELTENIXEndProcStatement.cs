/*
 * Closes a scope opened by a proc or scope statement by popping the top ScopeState. During a macro
 * definition it is stored instead. If the top state is not a ScopeState, E11101 is reported and
 * the stack is left as it is. The listing line is written in every case.
 */
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.TELTENIX.ProcessState;
using Quaneno.Util;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class TELTENIXEndProcStatement : AbstractStatement
    {
        public TELTENIXEndProcStatement(ISrcLoc location) : base(location) { }

        public override void Process(StateStack stack, IAssemblingContext context)
        {
            if (stack.IsCurrentlyInMacroDefine)
            { stack.CurrentMacroDefineState.Macro.AddStatement(this); }
            else if (stack.CurrentState is ScopeState)
            { stack.PopState(); }
            else { context.AddMessage(Location, MessageCode.E11101); }
            context.ListingWriter.Write(Location);
        }
    }
}
