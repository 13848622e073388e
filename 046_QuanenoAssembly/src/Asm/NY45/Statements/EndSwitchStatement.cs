/*
 * Closes a switch block. It requires the innermost state to be a SwitchState and pops it. It then
 * either stores itself in an enclosing macro definition or expands the selected case body once,
 * writing the listing line before and after the expansion.
 */
using Quaneno.Assembly.Asm.NY45.States;
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.NY45.Statements
{
    class EndSwitchStatement : AbstractStatement
    {
        private const string CommandString = "endsw";
        const string StartExpandString = "; ---- start expand switch ----";

        public EndSwitchStatement(ISrcLoc location) : base(location)
        {
        }

        public override void Process(StateStack stack, IAssemblingContext context)
        {
            if (!(stack.CurrentState is SwitchState switchState))
            {
                context.AddMessage(Location, MessageCode.E00072, CommandString, "switch");
                context.ListingWriter.Write(Location);
                return;
            }
            // Popping before the macro-define check makes that test apply to the state enclosing
            // the switch.
            stack.PopState();
            if (stack.IsCurrentlyInMacroDefine)
            {
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
                context.ListingWriter.Write(Location);
                return;
            }
            context.ListingWriter.LeaveMacroDefine();
            context.ListingWriter.Write(Location);
            switchState.Expand(context);
            context.ListingWriter.Write(Location);
        }
    }
}
