/*
 * Gives name-based access to the program's symbol table, with a membership check, a lookup that
 * assumes the name exists, and a lazily projected sequence of every symbol.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY45.Model;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
    class SymbolService : ISymbolService
    {
        readonly QCodeProgramOld prog;
        public SymbolService(QCodeProgramOld prog)
        {
            this.prog = prog;
        }

        public bool Contains(string name)
        {
            return prog.Symbols.ContainsKey(name);
        }

        public Quaneno.QCode.Compiler.Model.QCodeSymbol GetSymbol(string name)
        {
            // Call Contains first for names that may be missing.
            return prog.Symbols[name];
        }

        public IEnumerable<Quaneno.QCode.Compiler.Model.QCodeSymbol> Items
        {
            get { return prog.Symbols.Select(o => o.Value); }
        }
    }
}
