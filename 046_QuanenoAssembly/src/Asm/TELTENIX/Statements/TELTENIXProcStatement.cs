/*
 * Starts a procedure by defining a label with the procedure name at the current address and then
 * pushing a ScopeState of the same name. Symbols added through that state are prefixed with the
 * procedure name until the end statement pops the scope.
 */
using Quaneno.Util;
using Quaneno.Assembly.Asm.TELTENIX.ProcessState;
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.Listings;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class TELTENIXProcStatement : AbstractStatement
    {
        private IdToken addressingMode;
        private IdToken name;

        public TELTENIXProcStatement(ISrcLoc location, IdToken name, IdToken addressingMode) : base(location)
        {
            this.name = name;
            this.addressingMode = addressingMode;
        }

        public override void Process(StateStack stack, IAssemblingContext context)
        {  
            if(addressingMode != null) { context.ListingWriter.Write(Location); }
            else { context.ListingWriter.Write(Location); }
            
            // During a macro definition only the statement is stored. The label and the scope are
            // created each time the macro expands.
            if(stack.IsCurrentlyInMacroDefine)
            { 
                stack.CurrentMacroDefineState.Macro.AddStatement(this); 
                return;
            }
            var stmt = new DefineLabelStatement(Location, name.Text);
            stmt.Process(stack, context);
            stack.PushState(new ScopeState(Location, name.Text, stack.CurrentState));
        }
    }
}
