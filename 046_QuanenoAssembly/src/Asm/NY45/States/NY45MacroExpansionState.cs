/*
 * Macro expansion state that renames each local symbol declared by the macro to a numbered form,
 * so repeated expansions do not collide. The numbering counter is static and shared by all
 * expansions until Reset sets it back to zero. Adding, checking and resolving a symbol translate a
 * local name to its numbered form, lowercasing it first when IgnoreCase is set.
 */
using System.Collections.Generic;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Symbols;

namespace Quaneno.Assembly.Asm.NY45.States
{
    class NY45MacroExpansionState : MacroExpansionState
    {
        static int _localCount;
        private readonly Dictionary<string, int> _localMap = new Dictionary<string, int>();
        const string _localPattern = ".l{0}";

        public NY45MacroExpansionState(ISrcLoc srcLoc, Macro target, IState parent)
            : base(srcLoc, target, parent)
        {
            foreach (var local in target.Locals)
            {
                var name = local.Trim();
                if (IgnoreCase) name = name.ToLower();
                // Each expansion draws fresh numbers: two locals give .l0 and .l1, and the next
                // expansion starts at .l2.
                _localMap[name] = _localCount++;
            }
        }

        public override bool CanAddSymbol(string name)
        {
            name = name.Trim();
            if (IgnoreCase) name = name.ToLower();
            // A local name is checked in its renamed form against the parent state.
            return _localMap.TryGetValue(name, out var idx)
                ? Parent.CanAddSymbol(string.Format(_localPattern, idx))
                : base.CanAddSymbol(name);
        }

        public override bool AddSymbol(ISymbol symbol)
        {
            var name = symbol.Name.Trim();
            if (IgnoreCase) name = name.ToLower();
            if (TargetMacro.IsSymbolLocal(name) == false)
            {
                return base.AddSymbol(symbol);
            }
            // The symbol's own name is overwritten with the numbered form before it is added.
            symbol.Name = string.Format(_localPattern, _localMap[name]);
            return base.AddSymbol(symbol);
        }

        public override ISymbol ResolveSymbol(string name)
        {
            name = name.Trim();
            if (IgnoreCase) name = name.ToLower();
            return _localMap.TryGetValue(name, out var idx)
                ? base.ResolveSymbol(string.Format(_localPattern, idx))
                : base.ResolveSymbol(name);
        }



        public static void Reset()
        {
            _localCount = 0;
        }
    }
}
