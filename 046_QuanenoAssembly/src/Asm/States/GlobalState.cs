/*
 * Root state of the state chain (level 0, no parent) that owns the global symbol table. Names are
 * lower-cased on every access while IgnoreCase is true, which it is by default. PreScan empties
 * the table. The two pass-start methods clear every symbol's defined flag and reset macro
 * expansion counts, keeping only macros, plus labels when pass 2 starts.
 */
using System.Collections.Generic;
using Quaneno.Assembly.Asm.Internals;
using Quaneno.Assembly.Asm.Symbols;

namespace Quaneno.Assembly.Asm.States
{
    internal class GlobalState : IState
    {
        private readonly Dictionary<string, ISymbol> _symtab = new Dictionary<string, ISymbol>();

        public bool IgnoreCase { get; set; } = true;

        public int Id => -1;

        public int Level => 0;

        public IState Parent => null;

        public bool SkipInstruction => false;

        public ISrcLoc StartLocation => NullSrcLoc.Instance;

        public bool AddSymbol(ISymbol symbol)
        {
            var name = symbol.Name;

            // Keys are folded when stored, so a lookup matches only if IgnoreCase has the same
            // value now as when the symbol was added.
            if (IgnoreCase)
                name = name.ToLower();

            // Duplicates are refused rather than replaced, so the first symbol stored under a name
            // stays.
            if (_symtab.ContainsKey(name))
                return false;

            _symtab.Add(name, symbol);
            return true;
        }

        public void BeginPass1()
        {
            // Names are collected and removed after the loop because a Dictionary cannot be
            // modified while it is being enumerated.
            var delNames = new List<string>();
            foreach (var de in _symtab)
            {
                var sym = de.Value;

                sym.IsDefined = false;

                if (sym is Macro macro)
                    macro.ResetExpandCount();
                else
                    delNames.Add(de.Key);
            }

            foreach (var name in delNames)
                _symtab.Remove(name);
        }

        public void BeginPass2()
        {
            var delNames = new List<string>();
            foreach (var entry in _symtab)
            {
                var sym = entry.Value;

                sym.IsDefined = false;

                if (sym is Macro macro)
                    macro.ResetExpandCount();
                else if (!(sym is Label))
                    delNames.Add(entry.Key);
            }

            foreach (var name in delNames)
                _symtab.Remove(name);
        }

        public bool CanAddSymbol(string name)
        {
            if (IgnoreCase)
                name = name.ToLower();

            return !_symtab.ContainsKey(name);
        }

        public MessageCode GetBrokenStateMessage() => MessageCode.NoError;

        public void PreScan() => _symtab.Clear();

        public void RemoveSymbol(string name)
        {
            if (IgnoreCase)
                name = name.ToLower();

            if (_symtab.ContainsKey(name))
                _symtab.Remove(name);
        }

        public ISymbol ResolveSymbol(string name)
        {
            if (IgnoreCase)
                name = name.ToLower();

            return _symtab.TryGetValue(name, out var ret) ? ret : null;
        }

        public void VisitSymbols(ISymbolVisitor visitor)
        {
            foreach (var entry in _symtab)
                visitor.Visit(entry.Value);
        }
    }
}
