/*
 * Opens a scope by pushing a ScopeState over the current state. Symbols added through that state
 * are prefixed with the scope name until the scope is popped.
 */
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.TELTENIX.ProcessState;
using Quaneno.Assembly.Asm.Parser;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class StartScopeStatement : AbstractStatement
    {
        readonly string _name;
    
        public StartScopeStatement(ISrcLoc location, string name):base(location)
        {
            _name = name;
        }

        public StartScopeStatement(ISrcLoc location):base(location)
        {
            // An empty name makes the ScopeState fall back to its Id as the prefix.
            _name = "";
        }

        public StartScopeStatement(ISrcLoc srcLoc, IToken name) : base(srcLoc)
        {
            _name = name.Text;
        }

        public override void Process(StateStack stack, IAssemblingContext context)
        {
            context.ListingWriter.Write(Location);
            // During a macro definition the statement is only stored, and the scope opens each
            // time the macro expands.
            if (stack.IsCurrentlyInMacroDefine)
            { stack.CurrentMacroDefineState.Macro.AddStatement(this); return; }

            stack.PushState(new ScopeState(Location, _name, stack.CurrentState));   
        }
    }
}
