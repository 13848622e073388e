/*
 * Looks up symbols in the program's symbol table. GetSymbol uses the indexer, so an unknown name
 * throws KeyNotFoundException unless Exists is checked first.
 */
using Quaneno.QCode.Compiler.NY9T.Model;

namespace Quaneno.QCode.Compiler.NY9T.Services.impls
{
    class SymbolService : ISymbolService
    {
        private readonly QCodeProgram prog;

        public SymbolService(QCodeProgram prog)
	    {
            this.prog = prog;
	    }

        public NY9TQCodeSymbol GetSymbol(string name)
        {
            return this.prog.Symbols[name];
        }

        public bool Exists(string name)
        {
            return this.prog.Symbols.ContainsKey(name);
        }
    }
}
