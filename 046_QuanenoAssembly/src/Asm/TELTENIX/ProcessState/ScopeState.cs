/*
 * Keeps symbols defined inside a scope apart by joining the scope name and the symbol name with
 * "::". When the scope name is empty, the state Id is used as the prefix instead. New symbols are
 * renamed and then passed to the parent state. Lookups try the prefixed name first and fall back
 * to the bare name, so outer symbols stay visible.
 */
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.TELTENIX.ProcessState
{
    class ScopeState : AbstractState
    {
        private static string symbolPattern = "{0}::{1}";

        private readonly string name;
        private readonly bool skip = true;

        public ScopeState(ISrcLoc srcLoc, string name, IState parent) : base(parent, srcLoc)
        {
            this.name = name;
            // Copied once at construction, so later changes to the parent's flag do not reach this
            // scope.
            skip = parent.SkipInstruction;
        }

        public override bool SkipInstruction
        {
            get { return skip; }
        }

        public override bool CanAddSymbol(string name)
        {
            var scopedName = GetSymbolName(name);
            if (Parent.ResolveSymbol(scopedName) == null)
            { return true; }
            return false;
        }

        public override MessageCode GetBrokenStateMessage()
        {
            return MessageCode.E11101;
        }

        public override ISymbol ResolveSymbol(string name)
        {
            var scopedName = GetSymbolName(name);
            var symbol = Parent.ResolveSymbol(scopedName);
            if (symbol == null)
            { symbol = Parent.ResolveSymbol(name); }
            return symbol;
        }

        public override bool AddSymbol(ISymbol symbol)
        {
            symbol.Name = GetSymbolName(symbol.Name);
            return Parent.AddSymbol(symbol);
        }

        private string GetSymbolName(string name)
        {
            // Example: in scope "init", "loop" becomes "init::loop".
            return string.Format(symbolPattern, string.IsNullOrEmpty(this.name) ? Id.ToString() : this.name, name);
        }
    }
}
