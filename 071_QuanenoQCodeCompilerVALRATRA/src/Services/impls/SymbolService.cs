/*
 * Checks for and fetches symbols in the program's symbol table by name. GetSymbol throws on a
 * missing name, so callers test Exists first.
 */
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.Model;
namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    class SymbolService : ISymbolService
    {
        readonly QCodeProgram prog;
        public SymbolService(QCodeProgram prog)
        {
            this.prog = prog; 
        }

        public bool Exists(string name)
        {
            return prog.Symbols.ContainsKey(name);
        }

        public QCodeSymbol GetSymbol(string name)
        {
            return prog.Symbols[name];
        }
    }
}
