/*
 * Registers symbols into both the shared collection and the current scope, and looks names up in
 * the scope only. A name that is also an instruction mnemonic is rejected with E00017 and is not
 * stored. Pass decides what is stored: pass 1 skips macros, and pass 2 skips labels and macros.
 */
using Quaneno.Assembly.Asm.Internals;
using Quaneno.Assembly.Asm.Symbols;
using System;

namespace Quaneno.Assembly.Asm.Service.details
{
    internal class SymbolService : ISymbolService
    {
        public int Pass { get; set; }
        private readonly AssemblingContext _context;
        private SymbolCollection _sc = new SymbolCollection();

        public SymbolService(AssemblingContext context, SymbolCollection sc)
        {
            _context = context;
            _sc = sc;
        }

        public void AddSymbol(ISrcLoc srcLoc, ISymbol symbol)
        {
            if (_context.InstructionProcessor != null && _context.InstructionProcessor.IsInstruction(symbol.Name))
            {
                _context.AddMessage(srcLoc, MessageCode.E00017);
                return;
            }

            symbol.IsDefined = true;    // Constant will store AsmNumber which will be changed if forward used

            if (Pass == 1 && symbol is Macro)
                return;

            if (Pass == 2)
            {
                if (symbol is Label || symbol is Macro)
                    return; 
            }


            _sc.AddSymbol(symbol);
            _context.Scope.AddSymbol(symbol);
        }
        public bool TryLookupSymbol(IServiceProvider provider, string name, out ISymbol resultSym)
        {
            // Lookup ignores the provider argument and the collection; only Scope.FindSymbol is
            // consulted.
            resultSym = _context.Scope.FindSymbol(name);
            return (resultSym != null);
        }
    }
}
