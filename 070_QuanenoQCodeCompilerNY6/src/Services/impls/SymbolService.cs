/*
 * Looks up the program's symbols by lower-cased, trimmed name. Get checks Exists first and returns
 * null for an unknown name instead of indexing into the table.
 */
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using System;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Services.impls
{
    internal class SymbolService : ISymbolService
    {
        QCodeProgram prog;
        public SymbolService(QCodeProgram prog)
        {
            this.prog = prog;
        }

        public bool Exists(string name)
        {
            return this.prog.Symbols.ContainsKey(name.ToLower().Trim());
        }

        public QCodeSymbol Get(string name)
        {
            if (this.Exists(name))
            {
                return this.prog.Symbols[name.ToLower().Trim()];
            }
            return null;
        }
    }
}
