/*
 * Scope used while a macro is expanded. It resolves macro parameters by name and renames the
 * macro's local symbols, so each expansion gets its own copies in the parent scope. Lookups try
 * locals first, then parameters, then the .paramcount pseudo-symbol, and finally defer to the
 * parent.
 */
using System;
using System.Collections.Generic;
using Quaneno.Assembly.Asm.Internals;
using Quaneno.Assembly.Asm.Symbols;
using Quaneno.Assembly.Asm.Expressions;

namespace Quaneno.Assembly.Asm.States
{
    internal class MacroExpansionState : AbstractState
    {
        /// <summary>
        /// Arguments are the macro name, the expansion count and the symbol name; for macro m on
        /// expansion 2, local lbl becomes $$m$e2$lbl.
        /// </summary>
        private const string LocalPattern = "$${0}$e{1}${2}";

        protected readonly Macro TargetMacro;
        protected readonly Dictionary<string, MacroParameter> Parameters = new Dictionary<string, MacroParameter>();


        public MacroExpansionState(ISrcLoc srcLoc, Macro target, IState parent)
            : base(parent, srcLoc)
        {
            TargetMacro = target;
        }

        public string MacroName => TargetMacro.Name;

        public override bool SkipInstruction => false;

        public int ParameterCount => Parameters.Count;


        public void AddParameter(MacroParameter sym)
        {
            var name = sym.Name.Trim();
            if (Parent.IgnoreCase)
                name = name.ToLower();

            // Indexer assignment means a repeated parameter name replaces the earlier one instead
            // of throwing.
            Parameters[name] = sym;
        }

        public override bool CanAddSymbol(string name)
        {
            if (!TargetMacro.IsSymbolLocal(name))
                return Parent.CanAddSymbol(name);

            name = string.Format(LocalPattern, TargetMacro.Name, TargetMacro.ExpandCount, name);
            return Parent.CanAddSymbol(name);
        }

        public override MessageCode GetBrokenStateMessage() => MessageCode.NoError;

        public override ISymbol ResolveSymbol(string name)
        {
            // The local test uses the raw name, before the trimming and case folding applied for
            // the parameter lookup below.
            if (TargetMacro.IsSymbolLocal(name))
            {
                name = string.Format(LocalPattern, TargetMacro.Name, TargetMacro.ExpandCount, name);
                return Parent.ResolveSymbol(name);
            }

            name = name.Trim();
            if (Parent.IgnoreCase)
                name = name.ToLower();

            if (Parameters.ContainsKey(name))
                return Parameters[name];

            // Built fresh on each lookup from the current parameter count; because it is compared
            // after case folding, other casings match only while the parent ignores case.
            if (name == ".paramcount")
                return new MacroParameter(StartLocation, ".paramcount") { Value = new AsmNumber(Parameters.Count) };

            return Parent.ResolveSymbol(name);
        }

        public override bool AddSymbol(ISymbol symbol)
        {
            // Returns false if the parent rejected the symbol as a duplicate.
            if (!TargetMacro.IsSymbolLocal(symbol.Name))
            {
                return Parent.AddSymbol(symbol);
            }
            // For local symbol in Macro, ensure unique name for the symbol.
            symbol.Name = string.Format(LocalPattern, TargetMacro.Name, TargetMacro.ExpandCount, symbol.Name);
            return Parent.AddSymbol(symbol);
        }
    }
}
