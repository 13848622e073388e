/*
 * Gives a read-only view of the program's symbol dictionary; lookups lowercase and trim the name,
 * so " Speed" finds "speed". Get returns null for an unknown name. Items enumerates the
 * dictionary's values lazily, so it reflects later changes.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
    class SymbolService : ISymbolService
    {
        QCodeProgram prog;
        public SymbolService(QCodeProgram prog)
        {
            this.prog = prog;
        }
        public bool Exists(string name)
        {
            return prog.Symbols.ContainsKey(name.ToLower().Trim());
        }

        public QCodeSymbol Get(string name)
        {
            if (this.Exists(name))
                return prog.Symbols[name.ToLower().Trim()];
            return null;
        }
        public IEnumerable<QCodeSymbol> Items => prog.Symbols.Select(o => o.Value);
    }
}
